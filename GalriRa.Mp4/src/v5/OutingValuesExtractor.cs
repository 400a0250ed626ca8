/*
 * Builds an outing document from the boxes read out of a recording. Extract checks its inputs and
 * makes three version records. It turns the outing-properties box into outing properties with the
 * telemetry definition's help, then passes the id, timestamp and source tag found there to the
 * outing factory delegate. It then fills the outing's minimum, maximum and centre GPS points and
 * track id from further properties, and sets the outing's id last. Any required property that is
 * absent or of another type stops the whole call with MissingOutingPropertyException.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.DataAccess.Sessions;
using GalriRa.Geo.Geodetics;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Converters;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Infrastructure;
using System;

namespace GalriRa.Mp4.v5
{
    public class OutingValuesExtractor : IOutingValuesExtractor
    {
        private readonly IAssemblyInfoReader m_assemblyInfoReader;
        private readonly IBoxOutingPropertiesConverter m_boxOutingPropertiesConverter;
        private readonly IOutingPropertyFactory m_outingPropertyFactory;
        private readonly IUserIdSession m_userIdSession;
        private readonly DataAccess.Documents.OutingFactory m_outingFactory;
        private readonly VersionInfoFactory m_versionInfoFactory;
        private readonly GpsPointSiFactory m_gpsPointFactory;

        /// <summary>
        /// Name paired with the box's FormatVersion in the file version record; the other two
        /// records take their names from the running assembly and the box's SourceTag.
        /// </summary>
        private const string s_fileVersionName = "GalriRa";

        /// <summary>
        /// Every dependency is null-checked here, so Extract uses the fields without further
        /// checks.
        /// </summary>
        public OutingValuesExtractor(IUserIdSession userIdSession,
                                     DataAccess.Documents.OutingFactory outingFactory,
                                     IAssemblyInfoReader assemblyInfoReader,
                                     VersionInfoFactory versionInfoFactory,
                                     IBoxOutingPropertiesConverter boxOutingPropertiesConverter,
                                     IOutingPropertyFactory outingPropertyFactory,
                                     GpsPointSiFactory gpsPointFactory)
        {
            m_userIdSession = userIdSession.ThrowIfNull(nameof(userIdSession));
            m_outingFactory = outingFactory.ThrowIfNull(nameof(outingFactory));
            m_assemblyInfoReader = assemblyInfoReader.ThrowIfNull(nameof(assemblyInfoReader));
            m_versionInfoFactory = versionInfoFactory.ThrowIfNull(nameof(versionInfoFactory));
            m_boxOutingPropertiesConverter = boxOutingPropertiesConverter.ThrowIfNull(nameof(boxOutingPropertiesConverter));
            m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
            m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
        }

        public IOuting Extract(OutingPropertiesBox outingPropertiesBox,
                               GalriRaVersionInformationBox versionInformationBox,
                               ITelemetryDataDefinition telemetryDataDefinition,
                               TimeSpan duration)
        {
            outingPropertiesBox.ThrowIfNull(nameof(outingPropertiesBox));
            versionInformationBox.ThrowIfNull(nameof(versionInformationBox));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            // Zero and negative durations are both rejected before any factory or converter is
            // called.
            if (duration <= TimeSpan.Zero)
            {
                throw new ArgumentException("The recording must have a non-zero, positive duration");
            }

            // Each version number goes through ToString, so the version records are built from
            // text rather than numeric versions.
            IVersionInfo assemblyVersionInfo = m_versionInfoFactory.Invoke(m_assemblyInfoReader.ApplicationName, m_assemblyInfoReader.AssemblyVersion.ToString());
            IVersionInfo dataVersionInfo = m_versionInfoFactory.Invoke(versionInformationBox.SourceTag,
                                                                          versionInformationBox.MMPSourceVersion.ToString());
            IVersionInfo fileVersionInfo = m_versionInfoFactory.Invoke(s_fileVersionName,
                                                                        versionInformationBox.FormatVersion.ToString());

            IOutingProperties outingProperties = m_boxOutingPropertiesConverter.Convert(outingPropertiesBox, telemetryDataDefinition);

            // Item1 of the TryGet tuple is the found flag; when the id property is missing, a
            // fresh Guid is stored as a Guid-typed property so the id read below can succeed and
            // the id travels with the rest of the properties.
            if (!outingProperties.TryGet<Guid>("com.qualefen.outingproperty.outing.id").Item1)
            {
                var newOutingPropertyId = m_outingPropertyFactory.CreateWithDefaultParser("com.qualefen.outingproperty.outing.id", Guid.NewGuid(), Qualefen.Data.DataType.Guid, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.guid"), QuantityTags.None);
                outingProperties.InsertOrUpdate(newOutingPropertyId);
            }

            // These three reads throw MissingOutingPropertyException if the property is absent or
            // not of the requested type; only the id is backfilled above.
            var outingId = GetPropertyValue<Guid>(outingProperties, "com.qualefen.outingproperty.outing.id");
            var timeStamp = GetPropertyValue<DateTimeOffset>(outingProperties, "com.qualefen.outingproperty.timestamp");
            var sourceTag = new OutingSourceTag(GetPropertyValue<string>(outingProperties, "com.qualefen.outingproperty.source.tag"));

            // A timestamp of 10:00 at +02:00 gives a UTC time of 08:00, a local DateTime of 10:00
            // and an offset of two hours, so the factory gets both clock views plus the offset.
            var outing = m_outingFactory(m_userIdSession.Current.Value, timeStamp.UtcDateTime, timeStamp.DateTime, duration, timeStamp.Offset, string.Empty, sourceTag, outingProperties, dataVersionInfo, assemblyVersionInfo, fileVersionInfo);

            // All six latitude and longitude properties are required; the three calls run in
            // order, so a missing centre longitude throws after the minimum and maximum points are
            // already set on the outing.
            UpdateGpsPointProperty("com.qualefen.outingproperty.location.minimum.latitude", "com.qualefen.outingproperty.location.minimum.longitude", outingProperties, gpsPoint => outing.MinimumPoint = gpsPoint);
            UpdateGpsPointProperty("com.qualefen.outingproperty.location.maximum.latitude", "com.qualefen.outingproperty.location.maximum.longitude", outingProperties, gpsPoint => outing.MaximumPoint = gpsPoint);
            UpdateGpsPointProperty("com.qualefen.outingproperty.location.center.latitude", "com.qualefen.outingproperty.location.center.longitude", outingProperties, gpsPoint => outing.CenterPoint = gpsPoint);

            // A track id that is missing or equal to Guid.Empty leaves TrackId null, so an
            // all-zero id is never stored as a track.
            Guid? track = default;
            var (trackIdSet, trackIdProperty) = outingProperties.TryGet<Guid>("com.qualefen.outingproperty.track.id");
            if (trackIdSet && trackIdProperty.Value != Guid.Empty)
            {
                track = trackIdProperty.Value;
            }
            outing.TrackId = track;

            // The id is applied after the outing is built, using the value read from the
            // properties, whether it came from the box or was generated above.
            outing.UpdateId(outingId);

            return outing;
        }

        /// <summary>
        /// Returns the property's value or throws MissingOutingPropertyException, covering both an
        /// absent tag and a property that TryGet cannot read as T.
        /// </summary>
        private static T GetPropertyValue<T>(IOutingProperties outingProperties, string tag)
        {
            var (hasTimestamp, timestampProperty) = outingProperties.TryGet<T>(tag);
            if (!hasTimestamp)
            {
                throw new MissingOutingPropertyException($"Outing property with tag: {tag}, had no data or unexpected type cast");
            }

            return timestampProperty.Value;
        }

        private void UpdateGpsPointProperty(string latitudeTag, string longitudeTag, IOutingProperties outingProperties, Action<IGpsPoint> propertyUpdater)
        {
            var outingMinimumPointLatitude = GetPropertyValue<double>(outingProperties, latitudeTag);
            var outingMinimumPointLongitude = GetPropertyValue<double>(outingProperties, longitudeTag);
            // Altitude is always passed as 0 because only latitude and longitude are read; the
            // point goes to the caller's setter instead of being returned.
            var minimumPoint = m_gpsPointFactory(outingMinimumPointLatitude, outingMinimumPointLongitude, 0);

            propertyUpdater(minimumPoint);
        }
    }
}
