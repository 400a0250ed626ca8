using System.IO;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Gives access to two resource streams: app secrets and NLog configuration.
    /// </summary>
    public interface IAssemblySettings
    {
        /// <returns>null if not found</returns>
        Stream GetAppSecretsResourceStream();

        Stream GetNLogConfigResourceStream();
    }
}
