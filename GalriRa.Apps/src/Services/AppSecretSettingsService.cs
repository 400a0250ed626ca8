/*
 * Loads app secrets once, at construction, from a JSON resource stream supplied by the assembly
 * settings, deserialising a list of AppSecret records into a cache keyed by secret type.
 * GetAppSecret then answers only from that cache and throws for any key that was not loaded.
 */
using GalriRa.Apps.Settings;
using Qualefen.Caching;
using Qualefen.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalriRa.Apps.Services
{
    public class AppSecretSettingsService : IAppSecretSettingsService
    {
        private readonly IEternalCache<string, string> m_appSecretsCache;
        private readonly IAssemblySettings m_assemblySettings;

        public AppSecretSettingsService(IAssemblySettings assemblySettings,
            Func<IEternalCache<string, string>> appSecretsCacheFactory)
        {
            if (appSecretsCacheFactory is null) { throw new ArgumentNullException(nameof(appSecretsCacheFactory)); }

            m_assemblySettings = assemblySettings ?? throw new ArgumentNullException(nameof(assemblySettings));
            m_appSecretsCache = appSecretsCacheFactory();

            LoadAppSecrets();
        }

        public string GetAppSecret(string appSecretKey)
        {
            appSecretKey.ThrowIfNullOrWhiteSpace(nameof(appSecretKey));
            // Null or whitespace keys are rejected before lookup, and a key that is not cached
            // throws KeyNotFoundException instead of returning null.
            if (!m_appSecretsCache.TryGetValue(appSecretKey, out string appSecret))
            {
                throw new KeyNotFoundException($"'{appSecretKey}' is not a key of a persisted app secret.");
            }
            return appSecret;
        }

        private void LoadAppSecrets()
        {
            IEnumerable<AppSecret>? appSecrets;
            using (var stream = m_assemblySettings.GetAppSecretsResourceStream())
            using (var reader = new StreamReader(stream))
            {
                // A JSON null payload deserialises to null and leaves the cache empty.
                appSecrets = JsonConvert.DeserializeObject<List<AppSecret>>(reader.ReadToEnd());
            }

            if (appSecrets != null)
            {
                foreach (var appSecret in appSecrets)
                {
                    // Indexer assignment, so a later entry with the same type replaces an earlier
                    // one.
                    m_appSecretsCache[appSecret.AppSecretType] = appSecret.Secret;
                }
            }
        }
    }
}
