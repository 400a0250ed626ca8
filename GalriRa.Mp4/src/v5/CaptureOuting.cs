/*
 * Fills a capture outing's time, duration, version, source, location and track fields from a set
 * of tagged outing properties. The constructor hands most collaborators to the Outing base and
 * keeps only a version-info factory and a GPS point factory. Complete stores the property set and
 * then runs each update helper in a fixed order. Every helper except UpdateTrackId reads its
 * values through GetOrThrow, so one absent tag aborts Complete with
 * MissingOutingPropertyException. When that happens, fields set by earlier steps keep their new
 * values and later fields are left as they were. The track id is optional: it is assigned only
 * when the tag is present and its value is not the empty Guid.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Geo.Geodetics;
using GalriRa.Persistence.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Represents video, telemetry and timelapse.
    /// </summary>
    public class CaptureOuting
        : Outing, ICaptureOuting
    {
        #region Constructors

        /// <summary>
        /// Constructs a new instance of the
        /// <see cref="CaptureOuting"/> default constructor.
        /// </summary>
        /// <param name="id">Outing identifier.</param>
        /// <param name="userId">User identifier.</param>
        /// <param name="outingTypeTag">Outing type.</param>
        /// <param name="activeOverlayGroups">Active overlay groups.</param>
        /// <param name="eventGroups">Event groups.</param>
        /// <param name="channels">Channels.</param>
        /// <param name="bitFieldChannels">Bit field channels.</param>
        /// <param name="attachmentsFactory">Attachments factory.</param>
        /// <param name="notifiableValueFactory">Notifiable value factory.</param>
        /// <param name="thumbnailsFactory">Outing thumbnails factory.</param>
        /// <param name="videoImagesFactory">Outing video images factory.</param>
        /// <param name="channelsFactory">Outing channels factory.</param>
        /// <param name="bitFieldChannelsFactory">Outing bit field channels factory.</param>
        /// <param name="versionInfoFactory">Version info factory.</param>
        /// <param name="gpsPointFactory">GPS point factory.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="versionInfoFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="gpsPointFactory"/> is null.
        /// </exception>
        public CaptureOuting(Guid id,
                             Guid userId,
                             OutingTypeTag outingTypeTag,
                             IActiveOverlayGroups activeOverlayGroups,
                             IEventGroups eventGroups,
                             System.Collections.Generic.IEnumerable<IChannel> channels,
                             System.Collections.Generic.IEnumerable<IBitFieldChannel> bitFieldChannels,
                             IAttachmentsCollectionFactory attachmentsFactory,
                             INotifiableValueFactory notifiableValueFactory,
                             ThumbnailsFactory thumbnailsFactory,
                             IVideoImagesFactory videoImagesFactory,
                             IChannelsFactory channelsFactory,
                             IBitFieldChannelsFactory bitFieldChannelsFactory,
                             VersionInfoFactory versionInfoFactory,
                             GpsPointSiFactory gpsPointFactory)
            : base(id,
                   userId,
                   outingTypeTag,
                   activeOverlayGroups,
                   eventGroups,
                   channels,
                   bitFieldChannels,
                   attachmentsFactory,
                   notifiableValueFactory,
                   thumbnailsFactory,
                   videoImagesFactory,
                   channelsFactory,
                   bitFieldChannelsFactory)
        {
            // Only these two factories are null-checked in this class; they are the only state it
            // keeps beyond what it passes to the base.
            m_versionInfoFactory = versionInfoFactory.ThrowIfNull(nameof(versionInfoFactory));
            m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
        }
        #endregion

        #region ICaptureOuting Members

        /// <inheritdoc />
        public void Complete(IOutingProperties outingProperties)
        {
            // The property set is stored before any update runs, so it stays assigned even if a
            // later step throws for a missing tag.
            OutingProperties = outingProperties.ThrowIfNull(nameof(outingProperties));

            // Each step below sets its own fields independently, so a throw in one step stops the
            // rest without undoing what the earlier steps wrote.
            UpdateTimestampProperties(outingProperties);
            UpdateDuration(outingProperties);
            UpdateSourceInfo(outingProperties);
            UpdateApplicationInfo(outingProperties);
            UpdateSourceTag(outingProperties);
            // Each location pair reads latitude, then longitude, and only then assigns the point;
            // a missing longitude throws before that point is set, while points from earlier pairs
            // remain.
            UpdateGpsPointProperty("com.qualefen.outingproperty.location.minimum.latitude",
                                   "com.qualefen.outingproperty.location.minimum.longitude",
                                   outingProperties,
                                   gpsPoint => MinimumPoint = gpsPoint);
            UpdateGpsPointProperty("com.qualefen.outingproperty.location.maximum.latitude",
                                   "com.qualefen.outingproperty.location.maximum.longitude",
                                   outingProperties,
                                   gpsPoint => MaximumPoint = gpsPoint);
            UpdateGpsPointProperty("com.qualefen.outingproperty.location.center.latitude",
                                   "com.qualefen.outingproperty.location.center.longitude",
                                   outingProperties,
                                   gpsPoint => CenterPoint = gpsPoint);
            // Runs last and, unlike every step above, never throws when its tag is absent.
            UpdateTrackId(outingProperties);
        }
        #endregion

        #region Private methods

        private void UpdateTimestampProperties(IOutingProperties outingProperties)
        {
            // One offset-aware timestamp feeds three fields. For example, 10:00 at +02:00 gives
            // CreatedTime 08:00 UTC, LocalCreatedTime 10:00 and UtcDifference of two hours.
            var timestamp = GetOrThrow<DateTimeOffset>("com.qualefen.outingproperty.timestamp", outingProperties).Value;
            CreatedTime = timestamp.UtcDateTime;
            LocalCreatedTime = timestamp.DateTime;
            UtcDifference = timestamp.Offset;
        }

        private void UpdateDuration(IOutingProperties outingProperties)
        {
            var durationInSecondsProperty = GetOrThrow<double>("com.qualefen.outingproperty.stat.duration", outingProperties);
            // The property holds seconds as a double, so a value of 90.5 becomes a TimeSpan of 1
            // minute 30.5 seconds.
            Duration = TimeSpan.FromSeconds(durationInSecondsProperty.Value);
        }

        private void UpdateSourceInfo(IOutingProperties outingProperties)
        {
            // The source name is fixed to the s_mmp constant; only the version text comes from the
            // properties.
            UpdateVersionProperty("com.qualefen.outingproperty.source.mmp.version",
                                  outingProperties,
                                  version => SourceInfo = m_versionInfoFactory(s_mmp, version));
        }

        private void UpdateApplicationInfo(IOutingProperties outingProperties)
        {
            UpdateVersionProperty("com.qualefen.outingproperty.source.app.version",
                                  outingProperties,
                                  version =>
                                  {
                                      // The app tag is read inside the callback, after the version
                                      // was found. A file missing both tags therefore reports the
                                      // version tag, not this one.
                                      var tag = GetOrThrow<string>("com.qualefen.outingproperty.source.app.tag", outingProperties);
                                      ApplicationInfo = m_versionInfoFactory(tag.Value, version);
                                  });
        }

        private void UpdateSourceTag(IOutingProperties outingProperties)
        {
            var sourceTag = GetOrThrow<string>("com.qualefen.outingproperty.source.tag", outingProperties);
            // Wraps the raw string in an OutingSourceTag; a missing tag throws before the wrapper
            // is built.
            SourceTag = new OutingSourceTag(sourceTag.Value);
        }

        private static void UpdateVersionProperty(string outingPropertyVersionTag,
                                                  IOutingProperties outingProperties,
                                                  Action<string> propertyUpdater)
        {
            // The Version value is turned into text with Version.ToString, so version 1.2.3
            // reaches the updater as "1.2.3".
            var mmpVersionProperty = GetOrThrow<Version>(outingPropertyVersionTag, outingProperties);
            propertyUpdater(mmpVersionProperty.Value.ToString());
        }

        private void UpdateGpsPointProperty(string latitudeTag,
                                            string longitudeTag,
                                            IOutingProperties outingProperties,
                                            Action<IGpsPoint> propertyUpdater)
        {
            var latitudeProperty = GetOrThrow<double>(latitudeTag, outingProperties);
            var longitudeProperty = GetOrThrow<double>(longitudeTag, outingProperties);

            // The third argument is fixed to 0 because the properties supply only latitude and
            // longitude for each point.
            var gpsPoint = m_gpsPointFactory(latitudeProperty.Value, longitudeProperty.Value, 0);

            propertyUpdater(gpsPoint);
        }

        private void UpdateTrackId(IOutingProperties outingProperties)
        {
            // TryGet reports success and the property together as a tuple instead of throwing,
            // which is what lets the track id be optional.
            var (getRawTrackStatus, trackRawValue) = outingProperties.TryGet<Guid>("com.qualefen.outingproperty.track.id");

            // The status is checked first, so the value is read only when the property was found.
            // An empty Guid is treated like a missing tag and leaves TrackId unchanged.
            if (getRawTrackStatus && !trackRawValue.Value.Equals(Guid.Empty))
                TrackId = trackRawValue.Value;
        }

        /// <summary>
        /// Turns TryGet's status flag into an exception that names the missing tag, so callers can
        /// use the returned property directly without checking it.
        /// </summary>
        private static IOutingProperty<T> GetOrThrow<T>(string outingPropertyTag, IOutingProperties outingProperties)
        {
            var (getStatus, outingProperty) = outingProperties.TryGet<T>(outingPropertyTag);

            if (!getStatus) throw new MissingOutingPropertyException(outingPropertyTag);

            return outingProperty;
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Called with a name and a version string to build both SourceInfo and ApplicationInfo.
        /// </summary>
        private readonly VersionInfoFactory m_versionInfoFactory;
        /// <summary>
        /// Called with latitude, longitude and 0 to build the minimum, maximum and center points.
        /// </summary>
        private readonly GpsPointSiFactory m_gpsPointFactory;
        /// <summary>
        /// Name paired with the source version when SourceInfo is built.
        /// </summary>
        private const string s_mmp = "MMP";

        #endregion
    }
}
