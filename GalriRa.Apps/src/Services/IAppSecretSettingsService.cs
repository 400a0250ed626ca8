/*
 * Returns an app secret looked up by its key.
 */
namespace GalriRa.Apps.Services
{
    public interface IAppSecretSettingsService
    {
        string GetAppSecret(string appSecretKey);
    }
}
