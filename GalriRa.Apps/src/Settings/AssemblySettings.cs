/*
 * Locates embedded configuration resources in the assembly of a given type and opens them as
 * streams. Each resource name is the assembly's simple name followed by a relative suffix. The
 * assembly and both names are resolved lazily on first use.
 */
using System;
using System.Reflection;
using System.Threading;
using Qualefen.Extensions;

namespace GalriRa.Apps.Settings
{
    public class AssemblySettings : IAssemblySettings
    {
        private readonly Lazy<Assembly> m_assembly;
        private readonly Lazy<string> m_appSecretsConfigurationFilePath;
        private readonly Lazy<string> m_nLogConfigurationFilePath;

        public AssemblySettings(Type callingType, string embeddedAppSecretsRelativePath = ".Config.AppSecrets.json", string embeddedNLogConfigRelativePath = ".Config.NLog.config")
        {
            if (callingType == null)
                throw new ArgumentNullException(nameof(callingType));
            embeddedAppSecretsRelativePath.ThrowIfNullOrWhiteSpace(nameof(embeddedAppSecretsRelativePath));
            embeddedNLogConfigRelativePath.ThrowIfNullOrWhiteSpace(nameof(embeddedNLogConfigRelativePath));

            m_assembly = new Lazy<Assembly>(() => callingType.GetTypeInfo().Assembly, LazyThreadSafetyMode.ExecutionAndPublication);

            m_appSecretsConfigurationFilePath = DetermineEmbeddedResourcePath(embeddedAppSecretsRelativePath);
            m_nLogConfigurationFilePath = DetermineEmbeddedResourcePath(embeddedNLogConfigRelativePath);
        }

        /// <summary>
        /// GetManifestResourceStream returns null when the assembly holds no resource with that
        /// name.
        /// </summary>
        public System.IO.Stream GetAppSecretsResourceStream() => m_assembly.Value.GetManifestResourceStream(m_appSecretsConfigurationFilePath.Value);

        public System.IO.Stream GetNLogConfigResourceStream() => m_assembly.Value.GetManifestResourceStream(m_nLogConfigurationFilePath.Value);

        /// <summary>
        /// Example: an assembly named Sample.App with the default suffix gives
        /// Sample.App.Config.NLog.config; the name is built once, when first requested.
        /// </summary>
        private Lazy<string> DetermineEmbeddedResourcePath(string relativePath) => new Lazy<string>(() => m_assembly.Value.GetName().Name + relativePath, LazyThreadSafetyMode.ExecutionAndPublication);

    }
}
