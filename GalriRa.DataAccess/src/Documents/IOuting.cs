namespace GalriRa.DataAccess.Documents
{
    using System;
    using GalriRa.DataAccess.Documents.Collections;
    using GalriRa.Geo.Geodetics;
    using GalriRa.Persistence.Documents;
    using GalriRa.Persistence.Sync;
    using Qualefen.Data;

    /// <summary>
    /// An outing.
    /// </summary>
    /// <seealso cref="GalriRa.Persistence.Sync.ISyncable{IOuting}" />
    /// <seealso cref="GalriRa.Persistence.Documents.INameable" />
    /// <seealso cref="GalriRa.Persistence.Documents.IDescribable" />
    public interface IOuting : IDocument, ISyncable<IOuting>, INameable, IDescribable, IFavouritable, IFlaggable<OutingFlags>, IHasThumbnails
    {
        /// <summary>
        /// Gets the created time.
        /// </summary>
        /// <value>
        /// The created time.
        /// </value>
        DateTime CreatedTime { get; }

        /// <summary>
        /// Gets the local created time.
        /// </summary>
        DateTime LocalCreatedTime { get; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        TimeSpan Duration { get; }

        /// <summary>
        /// Gets the epoch.
        /// </summary>
        /// <value>
        /// The epoch.
        /// </value>
        TimeSpan Epoch { get; }

        /// <summary>
        /// Gets the UTC offset when the <see cref="IOuting"/> was recorded.
        /// </summary>
        /// <remarks>
        /// The date and time for an outing that has been uploaded from a phone 10-hours ahead of UTC might have a
        /// local time of 2015-06-16T09:36:00. When this is stored in the UtcTicks field it will be converted to
        /// 2015-06-15T23:36:00. The UTC difference field will have a timespan of 10-hours.
        /// </remarks>
        /// <value>
        /// The UTC difference.
        /// </value>
        TimeSpan UtcDifference { get; }

        /// <summary>
        /// Gets the name of the timezone.
        /// </summary>
        /// <value>
        /// The name of the timezone.
        /// </value>
        string TimezoneName { get; }

        /// <summary>
        /// Gets the source tag.
        /// </summary>
        /// <value>
        /// The source tag.
        /// </value>
        OutingSourceTag SourceTag { get; }

        /// <summary>
        /// Gets information about the original source this <see cref="IOuting"/> was created as by name and version.
        /// </summary>
        IVersionInfo SourceInfo { get; }

        /// <summary>
        /// Gets information about the application that created this <see cref="IOuting"/> by name and version.
        /// </summary>
        IVersionInfo ApplicationInfo { get; }

        /// <summary>
        /// Gets information about the format this <see cref="IOuting"/> has by name and version.
        /// </summary>
        IVersionInfo FileFormatInfo { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type tag.
        /// </value>
        OutingTypeTag TypeTag { get; }

        /// <summary>
        /// Gets the outing properties.
        /// </summary>
        /// <value>
        /// The outing properties.
        /// </value>
        IOutingProperties OutingProperties { get; }

        /// <summary>
        /// Gets the event groups.
        /// </summary>
        /// <value>
        /// The event groups.
        /// </value>
        IEventGroups EventGroups { get; }

        /// <summary>
        /// Gets the channels.
        /// </summary>
        /// <value>
        /// The channels.
        /// </value>
        IChannels Channels { get; }

        /// <summary>
        /// Gets the bit fields.
        /// </summary>
        /// <value>
        /// The bit fields.
        /// </value>
        IBitFieldChannels BitFieldChannels { get; }

        /// <summary>
        /// Gets the video images.
        /// </summary>
        /// <value>
        /// The video images.
        /// </value>
        IVideoImages VideoImages { get; }

        /// <summary>
        /// Gets the active overlay groups.
        /// </summary>
        /// <value>
        /// The active overlay groups.
        /// </value>
        IActiveOverlayGroups ActiveOverlayGroups { get; }

        /// <summary>
        /// Gets or sets the minimum GPS point.
        /// </summary>
        /// <value>
        /// The minimum point.
        /// </value>
        IGpsPoint MinimumPoint { get; set; }

        /// <summary>
        /// Gets or sets the maximum GPS point.
        /// </summary>
        /// <value>
        /// The maximum point.
        /// </value>
        IGpsPoint MaximumPoint { get; set; }

        /// <summary>
        /// Gets or sets the center GPS point.
        /// </summary>
        /// <value>
        /// The center point.
        /// </value>
        IGpsPoint CenterPoint { get; set; }

        /// <summary>
        /// Gets or sets the track identifier.
        /// </summary>
        /// <value>
        /// The track identifier.
        /// </value>
        Guid? TrackId { get; set; }

        /// <summary>
        /// Occurs when <see cref="TrackId"/> changed.
        /// </summary>
        event EventHandler<ValueChangedEventArgs<Guid?>> TrackIdChanged;

        /// <summary>
        /// Gets the name of the block channel attachment.
        /// </summary>
        /// <param name="channelTag">The channel tag.</param>
        /// <returns>The attachment name.</returns>
        string GetChannelBlockAttachmentName(string channelTag);

        /// <summary>
        /// Gets the name of the data channel attachment.
        /// </summary>
        /// <param name="channelTag">The channel tag.</param>
        /// <returns>The attachment name.</returns>
        string GetChannelDataAttachmentName(string channelTag);

        /// <summary>
        /// Determines whether the data for the specified channel tag is present.
        /// </summary>
        /// <param name="channelTag">The channel tag.</param>
        /// <returns>
        /// <see langword="true" /> if the data for the specified channel id
        /// is present; otherwise, <see langword="false" />.
        /// </returns>
        bool ContainsChannelData(string channelTag);

        /// <summary>
        /// Gets the thumbnails.
        /// </summary>
        /// <value>
        /// The thumbnails.
        /// </value>
        new IThumbnails Thumbnails { get; }
    }
}
