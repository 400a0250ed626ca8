/*
 * Turns a decoded ValuesBox into an outing. It builds three version records (the application's,
 * the recording source's software version and the file format version), extracts outing
 * properties, works out the creation time in UTC and local time, maps the recording version to a
 * source tag, and passes everything to the injected outing factory. The UTC time comes from the
 * box's timestamp. The local time comes from the box's local time and date strings when the
 * property service can parse them, and otherwise it is derived from the UTC time. The current user
 * id is read from the session on each call.
 */
namespace GalriRa.Mp4.v4.Boxes
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using GalriRa.DataAccess.Extensions;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.Documents.Collections;
    using GalriRa.DataAccess.Converters;
    using GalriRa.DataAccess.Mp4;
    using GalriRa.DataAccess.Mp4.Boxes;
    using GalriRa.DataAccess.Services;
    using GalriRa.DataAccess.Sessions;
    using GalriRa.Tags.Schema;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Qualefen.Infrastructure;
    using Qualefen.IO;

    /// <summary>
    /// Represents a <see cref="ValuesBox"/> converter.
    /// </summary>
    /// <seealso cref="IValuesBoxConverter" />
    public class ValuesBoxConverter : IValuesBoxConverter
    {
        #region Fields

        /// <summary>
        /// Injected collaborators; the two factories are delegates invoked directly, and the others
        /// are services called once per conversion.
        /// </summary>
        private readonly IUserIdSession m_userIdSession;
        private readonly IAssemblyInfoReader m_assemblyInfoReader;
        private readonly VersionInfoFactory m_versionInfoFactory;
        private readonly IOutingPropertyService m_outingPropertyService;
        private readonly OutingFactory m_outingFactory;
        private readonly IValuesBoxOutingPropertiesExtractor m_valuesBoxOutingPropertiesExtractor;
        private readonly ILegacyFileFormatVersionToOutingSourceConverter m_legacyFileFormatVersionToOutingSourceConverter;

        /// <summary>
        /// Names given to the source version record and the file version record.
        /// </summary>
        private const string s_sourceVersionName = "Software Version";
        private const string s_fileVersionName = "PDR";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ValuesBoxConverter" /> class.
        /// </summary>
        /// <param name="userIdSession">An instance of <see cref="IUserIdSession"/>.</param>
        /// <param name="assemblyInfoReader">An instance of <see cref="IAssemblyInfoReader"/>.</param>
        /// <param name="versionInfoFactory">An instance of <see cref="VersionInfoFactory"/>.</param>
        /// <param name="outingPropertyService">An instance of <see cref="IOutingPropertyService"/>.</param>
        /// <param name="outingFactory">An instance of <see cref="OutingFactory"/>.</param>
        /// <param name="valuesBoxOutingPropertiesExtractor">An instance of <see cref="IValuesBoxOutingPropertiesExtractor"/>.</param>
        /// <param name="legacyFileFormatVersionToOutingSourceConverter">An instance of <see cref="ILegacyFileFormatVersionToOutingSourceConverter"/>.</param>
        public ValuesBoxConverter(
            IUserIdSession userIdSession,
            IAssemblyInfoReader assemblyInfoReader,
            VersionInfoFactory versionInfoFactory,
            IOutingPropertyService outingPropertyService,
            OutingFactory outingFactory,
            IValuesBoxOutingPropertiesExtractor valuesBoxOutingPropertiesExtractor,
            ILegacyFileFormatVersionToOutingSourceConverter legacyFileFormatVersionToOutingSourceConverter)
        {
            m_userIdSession = userIdSession.ThrowIfNull(nameof(userIdSession));
            m_assemblyInfoReader = assemblyInfoReader.ThrowIfNull(nameof(assemblyInfoReader));
            m_versionInfoFactory = versionInfoFactory.ThrowIfNull(nameof(versionInfoFactory));
            m_outingPropertyService = outingPropertyService.ThrowIfNull(nameof(outingPropertyService));
            m_outingFactory = outingFactory.ThrowIfNull(nameof(outingFactory));
            m_valuesBoxOutingPropertiesExtractor = valuesBoxOutingPropertiesExtractor.ThrowIfNull(nameof(valuesBoxOutingPropertiesExtractor));
            m_legacyFileFormatVersionToOutingSourceConverter = legacyFileFormatVersionToOutingSourceConverter.ThrowIfNull(nameof(legacyFileFormatVersionToOutingSourceConverter));
        }

        #endregion

        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <exception cref="ConvertException">Failed to convert the box to an object.</exception>
        /// <inheritdoc/>
        public IOuting Convert(
            ValuesBox box,
            Version recordingVersion,
            string softwareVersion,
            TimeSpan duration)
        {
            // Only box and recordingVersion are guarded; softwareVersion goes straight into the
            // source version record.
            box.ThrowIfNull(nameof(box));
            recordingVersion.ThrowIfNull(nameof(recordingVersion));

            // The application version comes from the assembly info reader's application name and
            // assembly version, not from the box.
            IVersionInfo applicationVersion = m_versionInfoFactory(
                m_assemblyInfoReader.ApplicationName,
                m_assemblyInfoReader.AssemblyVersion.ToString());

            IVersionInfo sourceVersion = m_versionInfoFactory(s_sourceVersionName, softwareVersion);

            IVersionInfo fileVersion = m_versionInfoFactory(s_fileVersionName, recordingVersion.ToString());

            // The recording version is passed in because the extractor treats some values
            // differently from version 2.0 on.
            IOutingProperties outingProperties = m_valuesBoxOutingPropertiesExtractor.Extract(box, recordingVersion);

            var createdUtcTime = new DateTime(
                ConvertToTicks(box.UtcTimeStamp),
                DateTimeKind.Utc);

            (var converted, var createdLocalTime) = m_outingPropertyService.TryConvertToLocalCreatedTime(
                box.LocalTime,
                box.LocalDate);

            DateTime createdLocalTimeToUse;

            // When the box's local time and date strings parse, they are used; otherwise the local
            // time is derived from the UTC time through ConvertToDefaultLocalCreatedTime.
            if (converted)
            {
                createdLocalTimeToUse = createdLocalTime;
            }
            else
            {
                createdLocalTimeToUse = createdUtcTime.ConvertToDefaultLocalCreatedTime();
            }

            // The source tag depends only on the recording version.
            OutingSourceTag outingSourceTag = m_legacyFileFormatVersionToOutingSourceConverter.ConvertToOutingSourceTag(recordingVersion);

            // The offset argument is local minus UTC, so a local time two hours ahead of UTC gives
            // a two-hour TimeSpan; on the fallback path it is whatever that conversion added.
            return m_outingFactory(
                m_userIdSession.Current.Value,
                createdUtcTime,
                createdLocalTimeToUse,
                duration,
                createdLocalTimeToUse - createdUtcTime,
                box.TimeZone,
                outingSourceTag,
                outingProperties,
                sourceVersion,
                applicationVersion,
                fileVersion);
        }

        /// <summary>
        /// Divides the stored timestamp by Constants.OneHundredNanoSecondPeriodsInSecond using
        /// integer division, which drops any sub-second remainder. The quotient is treated as
        /// seconds since the Unix epoch, and the method returns that instant's DateTime ticks.
        /// FromUnixTimeSeconds throws ArgumentOutOfRangeException when the seconds fall outside the
        /// range DateTimeOffset can represent.
        /// </summary>
        private static long ConvertToTicks(ulong utcTimestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds((long)(utcTimestamp / (ulong)Constants.OneHundredNanoSecondPeriodsInSecond)).UtcDateTime.Ticks;
        }

        #endregion
    }
}
