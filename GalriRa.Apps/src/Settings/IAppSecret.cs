using GalriRa.Persistence.Sync;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// A mutable pair of strings: a secret's type and its value.
    /// </summary>
    public interface IAppSecret
    {
        string AppSecretType { get; set; }

        string Secret { get; set; }
    }
}
