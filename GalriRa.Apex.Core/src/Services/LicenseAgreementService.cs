/*
 * Serves the newest license agreement text and records acceptance and updates through app
 * settings. A license persisted under app data replaces the bundled resource only when its stored
 * timestamp is later than the bundled one and its file exists. Reads and updates hold the
 * semaphore for their whole run, so an update cannot swap files under a reader. Timestamps are
 * kept as round-trip "O" strings in UTC.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using GalriRa.Apex.Core.Licensing;
using GalriRa.Apps.Services;
using GalriRa.DataAccess;
using Autofac.Features.OwnedInstances;
using Qualefen.IO;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.Services
{
    public class LicenseAgreementService :
        ILicenseAgreementService
    {
        public LicenseAgreementService(
            Assembly assembly,
            IAppSettingsService appSettingsService,
            IDeviceStorageProvider deviceStorageProvider,
            IFiles files,
            LicenseAgreementFactory licenseAgreementFactory,
            ISemaphoreSlim semaphore,
            StreamWriterFactory streamWriterFactory)
        {
            m_assembly = assembly;
            m_deviceStorageProvider = deviceStorageProvider;
            m_files = files;
            m_licenseAgreementFactory = licenseAgreementFactory;
            m_semaphore = semaphore;
            m_streamWriterFactory = streamWriterFactory;
            m_acceptedLicenseAgreementTimestampSetting = appSettingsService.GetString(nameof(AcceptedLicenseAgreementTimestamp));
            m_persistedLicenseAgreementTimestampSetting = appSettingsService.GetString(nameof(ApexSettings.PersistedLicenseAgreementTimestamp));
            m_trackingConsentGivenSetting = appSettingsService.GetBool(nameof(GalriRa.Apps.Settings.AppSettings.TrackingConsentGiven));
        }

        /// <summary>
        /// A stored "O" value ending in Z parses as local time, and ToUniversalTime turns it back
        /// into the UTC instant. Unset or unparsable settings give null.
        /// </summary>
        public DateTime? AcceptedLicenseAgreementTimestamp =>
            DateTime.TryParse(m_acceptedLicenseAgreementTimestampSetting.Value, out var acceptedTimestamp)
                ? acceptedTimestamp.ToUniversalTime()
                : null;

        public Owned<ILicenseAgreement> GetLatestAvailableLicenseAgreement()
        {
            // The returned handle is disposed when the method ends, which releases the semaphore.
            using var _ = m_semaphore.Enter();

            Stream licenseAgreement;
            if (GetLatestAvailableLicenseAgreementInfo(out var timestamp, out var licenseAgreementFilePath))
            {
                licenseAgreement = m_files.OpenRead(licenseAgreementFilePath);
            }
            else
            {
                // Embedded resource names are prefixed with the assembly name, giving
                // "{name}.Resources.Raw.license.txt".
                licenseAgreement = m_assembly.GetManifestResourceStream($"{m_assembly.GetName().Name}.{s_bundledLicenseResourceName}")!;
            }

            // The factory receives the open stream with the chosen timestamp. The caller owns the
            // returned Owned wrapper and disposes it.
            return m_licenseAgreementFactory(licenseAgreement, timestamp);
        }

        public void AcceptLicenseAgreement(DateTime timestamp)
        {
            // Normalized to UTC, so the stored "O" string ends in Z whatever kind the caller
            // passed.
            timestamp = timestamp.ToUniversalTime();
            m_trackingConsentGivenSetting.Update(value: true);
            PersistTimestamp(m_acceptedLicenseAgreementTimestampSetting, timestamp);
        }

        public void UpdateLicenseAgreement(byte[] licenseAgreement, DateTime timestamp)
        {
            using var _ = m_semaphore.Enter();
            
            timestamp = timestamp.ToUniversalTime();
            var shouldRemovePersisted = GetLatestAvailableLicenseAgreementInfo(out var latestAvailableTimestamp, out var latestAvailableFilePath);
            // The new timestamp must be strictly later than the persisted or bundled one, so
            // replaying the same timestamp throws before any file is touched.
            if (timestamp <= latestAvailableTimestamp)
            {
                throw new ArgumentException("New license agreement timestamp must be greater than the currently available latest", nameof(timestamp));
            }

            // The out path is set whenever the stored timestamp parses, even when it was not the
            // latest. An older persisted file is therefore removed as well.
            if (shouldRemovePersisted || m_files.Exists(latestAvailableFilePath!))
            {
                m_files.Delete(latestAvailableFilePath!);
            }

            var filePath = GetPersistedLicenseAgreementFilePath(timestamp);
            // Reuses an existing file of the same name. Names have second resolution, so two
            // timestamps within one second share a file.
            using var licenseAgreementStream = m_files.Exists(filePath)
                ? m_files.OpenWrite(filePath)
                : m_files.Create(filePath);
            using var licenseAgreementStreamWriter = m_streamWriterFactory(licenseAgreementStream, System.BitConverter.IsLittleEndian);
            licenseAgreementStreamWriter.Value.WriteRawBytes(licenseAgreement);

            // If we don't have consent for this license agreement, we set it to false when updating
            m_trackingConsentGivenSetting.Update(value: false);
            // The timestamp setting changes only after the bytes are written, so readers find the
            // new file only once it has content.
            PersistTimestamp(m_persistedLicenseAgreementTimestampSetting, timestamp);
        }

        private string GetPersistedLicenseAgreementFilePath(DateTime timestamp)
        {
            // The timestamp is converted to UTC before formatting. A value parsed back as local
            // time maps to the same name it was written under, for example 14:05:09 UTC ends in
            // "-14-05-09".
            return Path.Combine(m_deviceStorageProvider.AppDataDirectory, string.Format(s_persistedLicenseFileName, timestamp.ToUniversalTime()));
        }

        private bool GetLatestAvailableLicenseAgreementInfo(
            out DateTime latestAvailableLicenseAgreementTimestamp,
            [NotNullWhen(returnValue: true)] out string? persistedLicenseAgreementFilePath)
        {
            persistedLicenseAgreementFilePath = null;
            // An empty or unparsable setting leaves the path null and falls back to the bundled
            // timestamp.
            if (DateTime.TryParse(m_persistedLicenseAgreementTimestampSetting.Value, out var persistedTimestamp))
            {
                persistedLicenseAgreementFilePath = GetPersistedLicenseAgreementFilePath(persistedTimestamp);
                if (persistedTimestamp > BundledLicenseAgreementInfo.BundledLicenseAgreementTimestamp
                    && m_files.Exists(persistedLicenseAgreementFilePath))
                {
                    latestAvailableLicenseAgreementTimestamp = persistedTimestamp;
                    return true;
                }
            }

            latestAvailableLicenseAgreementTimestamp = BundledLicenseAgreementInfo.BundledLicenseAgreementTimestamp;
            return false;
        }

        private static void PersistTimestamp(GalriRa.Apps.Settings.IAppSetting<string> setting, DateTime timestamp)
        {
            // "O" with the invariant culture round-trips the full instant, which TryParse reads
            // back.
            setting.Value = timestamp.ToString("O", CultureInfo.InvariantCulture);
        }

        private readonly Assembly m_assembly;
        private readonly GalriRa.Apps.Settings.IAppSetting<string> m_acceptedLicenseAgreementTimestampSetting;
        private readonly GalriRa.Apps.Settings.IAppSetting<string> m_persistedLicenseAgreementTimestampSetting;
        private readonly GalriRa.Apps.Settings.IAppSetting<bool> m_trackingConsentGivenSetting;
        private readonly IDeviceStorageProvider m_deviceStorageProvider;
        private readonly IFiles m_files;
        private readonly LicenseAgreementFactory m_licenseAgreementFactory;
        private readonly ISemaphoreSlim m_semaphore;
        private readonly StreamWriterFactory m_streamWriterFactory;

        private const string s_bundledLicenseResourceName = "Resources.Raw.license.txt";
        /// <summary>
        /// Formats to second precision with no extension and no time zone marker, so callers pass
        /// UTC values.
        /// </summary>
        private const string s_persistedLicenseFileName = "license-{0:yyyy-MM-dd-HH-mm-ss}";
    }
}
