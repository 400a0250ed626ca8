using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;
using Qualefen;
using System;
using System.ComponentModel;

namespace GalriRa.DataAccess.Documents
{
    #region Core Type
    
    /// <summary>
    /// Defines the contract for an GalriRa Outing entity, which includes all
    /// composed data and references required to describe an exercise session.
    /// </summary>
    [DocumentType(DocumentType.Outing)]
    public interface IOuting : ISyncable<IOuting>, ICloudDocument, IFavouritable, INameable, IDescribable, IFlaggable<OutingFlags>, IHasThumbnails
    {
        /// <summary>
        /// Gets the time at which this outing was created.
        /// </summary>
        DateTime CreatedTime { get; }

        /// <summary>
        /// Gets the local time at which this outing was created.
        /// </summary>
        DateTime LocalCreatedTime { get; }

        /// <summary>
        /// Gets the duration of this outing.
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// Gets the global time epoch relative to 00:00:00:000 (12:00AM) on 1st January 1970
        /// </summary>
        TimeSpan Epoch { get; }

        /// <summary>
        /// Gets the local timezone offset from UTC.
        /// </summary>
        TimeSpan UtcDifference { get; }

        /// <summary>
        /// Gets the name of the local timezone this DateTime is referring to.
        /// </summary>
        string TimezoneName { get; }

        /// <summary>
        /// Gets the Outing source for this outing, which describes origin data source.
        /// </summary>
        OutingSourceTag SourceTag { get; }

        /// <summary>
        /// Gets information about the source of this file (e.g. the device model and serial number).
        /// </summary>
        IVersionInfo SourceInfo { get; }

        /// <summary>
        /// Gets information about the application used to produce this file (e.g. GalriRa, 2.5).
        /// </summary>
        IVersionInfo ApplicationInfo { get; }

        /// <summary>
        /// Gets information about the format version of this file (e.g. 3).
        /// </summary>
        IVersionInfo FileFormatInfo { get; }

        /// <summary>
        /// Gets the track type used for this outing.
        /// </summary>
        [Obsolete("Use TypeTag instead.")]
        OutingTrackType TrackType { get; }

        /// <summary>
        /// Gets the <see cref="OutingTypeTag"/> that was used in this Outing.
        /// </summary>
        OutingTypeTag TypeTag { get; }
        
        /// <summary>
        /// Gets the collection of IOutingProperty objects related to this IOuting.
        /// </summary>
        IOutingProperties OutingProperties { get; }

        /// <summary>
        /// Gets the collection of IEventGroup objects related to this IOuting.
        /// </summary>
        IEventGroups EventGroups { get; }

        /// <summary>
        /// Gets the collection of IChannel objects related to this IOuting.
        /// </summary>
        IChannels Channels { get; }

        /// <summary>
        /// Gets the collection of IBitFieldChannel objects related to this IOuting.
        /// </summary>
        IBitFieldChannels BitFieldChannels { get; }

        /// <summary>
        /// Gets the collection of IVideoImage objects related to this IOuting.
        /// </summary>
        IVideoImages VideoImages { get; }

        /// <summary>
        /// Gets the collection of the active overlay groups for this IOuting.
        /// </summary>
        IActiveOverlayGroups ActiveOverlayGroups { get; }

        /// <summary>
        /// Gets or sets the read-only minimum latitude/longitude coordinates of this outing
        /// held within a bounding box.
        /// </summary>
        IGpsPoint MinimumPoint { get; set; }

        /// <summary>
        /// Gets or sets the read-only maximum latitude/longitude coordinates of this outing
        /// held within a bounding box.
        /// </summary>
        IGpsPoint MaximumPoint { get; set; }

        /// <summary>
        /// Gets or sets the read-only center latitude/longitude coordinates of this outing
        /// calculated from the minimum and maximum bounding coordinates.
        /// </summary>
        IGpsPoint CenterPoint { get; set; }

        /// <summary>
        /// Gets or sets the ID of the track the outing took place on
        /// </summary>
        Guid? TrackId { get; set; }
        /// <summary>
        /// An event that is triggered when the value of <see cref="TrackId"/> has changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs<Guid?>>? TrackIdChanged;

        /// <summary>
        /// Returns the name of the attachment for a channel block that has been inserted into this outing.
        /// </summary>
        /// <param name="channelTag">The tag of the channel to obtain the attachment for.</param>
        /// <returns>The name of the attachment containing the channel block file for the channel with the provided tag.</returns>
        string GetChannelBlockAttachmentName(string channelTag);

        /// <summary>
        /// Returns the name of the attachment for the channel data that has been inserted into this outing.
        /// </summary>
        /// <param name="channelTag">The tag of the channel to obtain the attachment for.</param>
        /// <returns>The name of the attachment containing the channel data file for the channel with the provided tag.</returns>
        string GetChannelDataAttachmentName(string channelTag);

        /// <summary>
        /// Returns whether or not this outing contains channel data for the given channel tag. </summary>
        /// <param name="channelTag">The tag to check for channel data for.</param>
        /// <returns>True if the outing contains channel data for the given tag, otherwise false.</returns>
        bool ContainsChannelData(string channelTag);

        /// <summary>
        /// Updates the ID of this outing.
        /// </summary>
        /// <param name="id">The new ID to be set.</param>
        /// <remarks>This method is primarily for use by the synchronization system for cloud documents.</remarks>
        [Browsable(false)]
        void UpdateId(Guid id);

        /// <summary>
        /// Updates the duration of this outing.
        /// </summary>
        /// <param name="duration">The new duration to be set.</param>
        /// <remarks>This method is primarily for use by the synchronization system for cloud documents.</remarks>
        [Browsable(false)]
        void UpdateDuration(TimeSpan duration);

        /// <summary>
        /// Updates the track type of this outing.
        /// </summary>
        /// <param name="trackType">The new track type to be set.</param>
        /// <remarks>This method is primarily for use by the synchronization system for cloud documents.</remarks>
        [Browsable(false)]
        [Obsolete("Use UpdateTrackType(OutingTypeTag) instead.")]
        void UpdateTrackType(OutingTrackType trackType);

        /// <summary>
        /// Updates the type of outing this outing is.
        /// </summary>
        /// <param name="typeTag">The new type tag to be set.</param>
        /// <remarks>This method is primarily for use by the synchronization system for cloud documents.</remarks>
        [Browsable(false)]
        void UpdateTypeTag(OutingTypeTag typeTag);

        /// <summary>
        /// Offsets the created time of this outing.
        /// </summary>
        /// <param name="offset">The time difference to offset.</param>
        /// <remarks>This method is primarily for use by the synchronization system for cloud documents.</remarks>
        [Browsable(false)]
        void OffsetCreatedTime(TimeSpan offset);

        /// <summary>
        /// Updates the local created time of this outing.
        /// </summary>
        /// <param name="localCreatedTime">The new created time to be set.</param>
        /// <remarks>This method is primarily for use by the synchronization system for cloud documents.</remarks>
        [Browsable(false)]
        void UpdateLocalCreatedTime(DateTime localCreatedTime);
    }

    /// <summary>
    /// Creates a new outing owned by the given user. The created times are nullable, and the three
    /// version-info arguments default to null when the source does not supply them. Duration, UTC
    /// offset, timezone name, source tag and the initial property collection are always required.
    /// </summary>
    public delegate IOuting OutingFactory(
        Guid userId,
        DateTime? createdTime,
        DateTime? localCreatedTime,
        TimeSpan duration,
        TimeSpan utcDifference,
        string timezoneName,
        OutingSourceTag sourceTag,
        IOutingProperties outingProperties,
        IVersionInfo? sourceInfo = null,
        IVersionInfo? applicationInfo = null,
        IVersionInfo? fileFormatInfo = null);

    #endregion

    #region Outing Type Tag Enumeration

    /// <summary>
    /// Describes the type of outing feature required to visualize a
    /// given exercise session.
    /// </summary>
    [Obsolete("Use OutingTrackTag instead.")]
    public enum OutingTrackType
    {
        /// <summary>
        /// Describes an outing that consists of data that is unknown to the system.
        /// Mathematical operations cannot be performed within the context of this
        /// type, however telemetry can still be visualized.
        /// </summary>
        None = 0,

        /// <summary>
        /// Describes an outing that consists of a track and timing beacon system
        /// that can be used to derive zones and lap times for racing applications.
        /// </summary>
        Circuit,

        /// <summary>
        /// Describes an outing that drives from one location to another with some
        /// sense of route taken and arrival time being mapped.
        /// </summary>
        Autocross
    }

    #endregion
}
