namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using GalriRa.DataAccess.Documents.Collections;
    using GalriRa.DataAccess.Extensions;
    using GalriRa.DataAccess.InternalDocuments.Translators;
    using GalriRa.Geo.Geodetics;
    using GalriRa.Persistence.Documents;
    using GalriRa.Persistence.Sync;
    using GalriRa.Tags.Schema;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.Data;
    using Qualefen.Extensions;

    /// <summary>
    /// An outing.
    /// </summary>
    /// <seealso cref="GalriRa.Persistence.Documents.DocumentBase{IOuting}" />
    /// <seealso cref="IOuting" />
    /// <seealso cref="INameable" />
    /// <seealso cref="IDescribable" />
    public class Outing : DocumentBase<IOuting>, IOuting
    {
        /// <summary>
        /// The current version.
        /// </summary>
        public const int CurrentVersion = 17;

        /// <summary>
        /// The header ("h") and data ("d") extensions tell apart the two attachments stored per
        /// channel; changing them would stop existing attachments from being found by name.
        /// </summary>
        private const string s_channelDataFileExtension = "d";
        private const string s_channelHeaderFileExtension = "h";
        private readonly ThumbnailsFactory m_thumbnailsFactory;
        /// <summary>
        /// This backing field lets the TrackId setter compare old and new values and raise
        /// TrackIdChanged only on a real change.
        /// </summary>
        private Guid? m_trackId;

        /// <summary>
        /// Initializes a new instance of the <see cref="Outing"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="outingTypeTag">The outing type tag.</param>
        /// <param name="activeOverlayGroups">The active overlays.</param>
        /// <param name="eventGroups">The event groups.</param>
        /// <param name="attachmentsFactory">The attachments factory.</param>
        /// <param name="notifiableValueFactory">The notifiable value factory.</param>
        /// <param name="thumbnailsFactory">The thumbnails factory.</param>
        /// <param name="videoImagesFactory">The video images factory.</param>
        /// <param name="channelsFactory">The channels factory.</param>
        /// <param name="bitFieldChannelsFactory">The bit field channels factory.</param>
        /// <param name="channels">The channels.</param>
        /// <param name="bitFieldChannels">The bit field channels.</param>
        /// <param name="fileFormatInfo">The file format info.</param>
        /// <exception cref="ArgumentNullException">
        /// channels
        /// or
        /// bitFieldChannels
        /// </exception>
        private Outing(
            Guid id,
            Guid userId,
            OutingTypeTag outingTypeTag,
            IActiveOverlayGroups activeOverlayGroups,
            IEventGroups eventGroups,
            IAttachmentsCollectionFactory attachmentsFactory,
            INotifiableValueFactory notifiableValueFactory,
            ThumbnailsFactory thumbnailsFactory,
            IVideoImagesFactory videoImagesFactory,
            IChannelsFactory channelsFactory,
            IBitFieldChannelsFactory bitFieldChannelsFactory,
            IEnumerable<IChannel> channels = default,
            IEnumerable<IBitFieldChannel> bitFieldChannels = default,
            IVersionInfo fileFormatInfo = default)
            : base(id, userId, Persistence.Documents.DocumentType.Outing, CurrentVersion, CurrentVersion, attachmentsFactory)
        {
            // The channel collections are created with this outing as owner before the other
            // members are set, so a factory that reads back from the outing sees only the id and
            // base state.
            this.Channels = channelsFactory.ThrowIfNull(nameof(channelsFactory)).Create(this, channels);
            this.BitFieldChannels = bitFieldChannelsFactory.ThrowIfNull(nameof(bitFieldChannelsFactory)).Create(this, bitFieldChannels);
            // These factories are checked here, before first use further down, so a null argument
            // reports its own parameter name instead of causing a NullReferenceException.
            notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
            videoImagesFactory.ThrowIfNull(nameof(videoImagesFactory));
            this.ActiveOverlayGroups = activeOverlayGroups.ThrowIfNull(nameof(activeOverlayGroups));
            this.EventGroups = eventGroups.ThrowIfNull(nameof(eventGroups));
            this.m_thumbnailsFactory = thumbnailsFactory.ThrowIfNull(nameof(thumbnailsFactory));
            this.TypeTag = outingTypeTag;
            // A new outing starts with a null name and description, New flags and not favourite.
            this.Name = notifiableValueFactory.Create<string>(null);
            this.Description = notifiableValueFactory.Create<string>(null);
            this.Flags = notifiableValueFactory.Create(OutingFlags.New);
            this.IsFavourite = notifiableValueFactory.Create(false);
            // Thumbnails are built from the current id, so UpdateId has to rebuild them.
            this.Thumbnails = thumbnailsFactory.Invoke(this);
            this.VideoImages = videoImagesFactory.Create(this, null);
            // This parameter only reaches this constructor through the public constructor; the
            // protected overload leaves it null.
            this.FileFormatInfo = fileFormatInfo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Outing"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="outingTypeTag">The outing type tag.</param>
        /// <param name="activeOverlayGroups">The active overlay groups.</param>
        /// <param name="eventGroups">The event groups.</param>
        /// <param name="channels">The channels.</param>
        /// <param name="bitFieldChannels">The bit field channels.</param>
        /// <param name="attachmentsFactory">The attachments factory.</param>
        /// <param name="notifiableValueFactory">The notifiable value factory.</param>
        /// <param name="thumbnailsFactory">The thumbnails factory.</param>
        /// <param name="videoImagesFactory">The video images factory.</param>
        /// <param name="channelsFactory">The channels factory.</param>
        /// <param name="bitFieldChannelsFactory">The bit field channels factory.</param>
        /// <exception cref="ArgumentNullException">
        /// channels
        /// or
        /// bitFieldChannels
        /// </exception>
        protected Outing(
            Guid id,
            Guid userId,
            OutingTypeTag outingTypeTag,
            IActiveOverlayGroups activeOverlayGroups,
            IEventGroups eventGroups,
            IEnumerable<IChannel> channels,
            IEnumerable<IBitFieldChannel> bitFieldChannels,
            IAttachmentsCollectionFactory attachmentsFactory,
            INotifiableValueFactory notifiableValueFactory,
            ThumbnailsFactory thumbnailsFactory,
            IVideoImagesFactory videoImagesFactory,
            IChannelsFactory channelsFactory,
            IBitFieldChannelsFactory bitFieldChannelsFactory)
            : this(
                id,
                userId,
                outingTypeTag,
                activeOverlayGroups,
                eventGroups,
                attachmentsFactory,
                notifiableValueFactory,
                thumbnailsFactory,
                videoImagesFactory,
                channelsFactory,
                bitFieldChannelsFactory,
                channels.ThrowIfNull(nameof(channels)),
                bitFieldChannels.ThrowIfNull(nameof(bitFieldChannels)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Outing"/> class.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="sourceTag">The source tag.</param>
        /// <param name="activeOverlayGroups">The active overlay groups.</param>
        /// <param name="eventGroups">The event groups.</param>
        /// <param name="outingProperties">The outing properties.</param>
        /// <param name="createdTime">The created time.</param>
        /// <param name="localCreatedTime">The local created time.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="utcDifference">The local clock to UTC time offset.</param>
        /// <param name="timezoneName">Name of the timezone.</param>
        /// <param name="attachmentsFactory">The attachments factory.</param>
        /// <param name="notifiableValueFactory">The notifiable value factory.</param>
        /// <param name="thumbnailsFactory">The thumbnails factory.</param>
        /// <param name="videoImagesFactory">The video images factory.</param>
        /// <param name="channelsFactory">The channels factory.</param>
        /// <param name="bitFieldChannelsFactory">The bit field channels factory.</param>
        /// <param name="fileFormatInfo">The file format source.</param>
        /// <param name="sourceInfo">The source source.</param>
        /// <param name="applicationInfo">The application source.</param>
        public Outing(
            Guid userId,
            OutingSourceTag sourceTag,
            IActiveOverlayGroups activeOverlayGroups,
            IEventGroups eventGroups,
            IOutingProperties outingProperties,
            DateTime? createdTime,
            DateTime? localCreatedTime,
            TimeSpan duration,
            TimeSpan utcDifference,
            string timezoneName,
            IAttachmentsCollectionFactory attachmentsFactory,
            INotifiableValueFactory notifiableValueFactory,
            ThumbnailsFactory thumbnailsFactory,
            IVideoImagesFactory videoImagesFactory,
            IChannelsFactory channelsFactory,
            IBitFieldChannelsFactory bitFieldChannelsFactory,
            IVersionInfo fileFormatInfo = default,
            IVersionInfo sourceInfo = default,
            IVersionInfo applicationInfo = default)
            : this(
                Guid.NewGuid(),
                userId,
                "com.qualefen.outingtype.none",
                activeOverlayGroups,
                eventGroups,
                attachmentsFactory,
                notifiableValueFactory,
                thumbnailsFactory,
                videoImagesFactory,
                channelsFactory,
                bitFieldChannelsFactory,
                fileFormatInfo: fileFormatInfo)
        {
            // These assignments run after the chained constructor, so they override what it set;
            // FileFormatInfo is set again here to the same value.
            this.ApplicationInfo = applicationInfo;
            this.SourceInfo = sourceInfo;
            this.FileFormatInfo = fileFormatInfo;
            // Unlike the rest, properties are required, and null throws ArgumentNullException
            // here.
            this.OutingProperties = outingProperties.ThrowIfNull(nameof(outingProperties));
            this.UtcDifference = utcDifference;
            this.TimezoneName = timezoneName;
            // When no creation time is given, the modified time set by the base constructor is
            // used, so both match for a new outing.
            this.CreatedTime = createdTime ?? this.ModifiedTime;
            // LocalCreatedTime is derived from CreatedTime only after CreatedTime has been settled
            // just above; reordering these two lines would derive it from the default DateTime.
            this.LocalCreatedTime = localCreatedTime ?? this.CreatedTime.ConvertToDefaultLocalCreatedTime();
            this.Duration = duration;
            this.SourceTag = sourceTag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Outing" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="modifiedTime">The modified time.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="isLocal">if set to <c>true</c> [is local].</param>
        /// <param name="isCloud">if set to <c>true</c> [is cloud].</param>
        /// <param name="deleted">if set to <c>true</c> [deleted].</param>
        /// <param name="documentType">The type of <see cref="IDocument" />.</param>
        /// <param name="version">The <see cref="IDocument" /> version.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="createdTime">The created time.</param>
        /// <param name="localCreatedTime">The local created time.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="epoch">The epoch.</param>
        /// <param name="utcDifference">The utc difference.</param>
        /// <param name="timezoneName">Name of the timezone.</param>
        /// <param name="sourceTag">The source tag.</param>
        /// <param name="outingFlags">The outing flags.</param>
        /// <param name="typeTag">The outing type tag.</param>
        /// <param name="videoImages">The video images.</param>
        /// <param name="videoImagesFactory">The video images factory.</param>
        /// <param name="outingProperties">The outing properties.</param>
        /// <param name="eventGroups">The event groups.</param>
        /// <param name="channels">The channels.</param>
        /// <param name="channelsFactory">The channels factory.</param>
        /// <param name="bitFieldChannels">The bit field channels.</param>
        /// <param name="bitFieldChannelsFactory">The bit field channels factory.</param>
        /// <param name="activeOverlayGroups">The active overlays.</param>
        /// <param name="isFavourite">if set to <c>true</c> [is favourite].</param>
        /// <param name="notifiableValueFactory">The notifiable value factory.</param>
        /// <param name="thumbnailsFactory">The thumbnails factory.</param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="sourceInfo">The source source info.</param>
        /// <param name="applicationInfo">The application source info.</param>
        /// <param name="fileFormatInfo">The file format info.</param>
        /// <param name="minimumPoint">The minimum point.</param>
        /// <param name="maximumPoint">The maximum point.</param>
        /// <param name="centerPoint">The center point.</param>
        /// <param name="trackId">The track identifier.</param>
        internal Outing(
            Guid id,
            DateTime modifiedTime,
            Guid userId,
            bool isLocal,
            bool isCloud,
            bool deleted,
            DocumentType documentType,
            int version,
            string name,
            string description,
            DateTime createdTime,
            DateTime localCreatedTime,
            TimeSpan duration,
            TimeSpan epoch,
            TimeSpan utcDifference,
            string timezoneName,
            OutingSourceTag sourceTag,
            OutingFlags outingFlags,
            OutingTypeTag typeTag,
            IEnumerable<IVideoImage> videoImages,
            IVideoImagesFactory videoImagesFactory,
            IOutingProperties outingProperties,
            IEventGroups eventGroups,
            IEnumerable<IChannel> channels,
            IChannelsFactory channelsFactory,
            IEnumerable<IBitFieldChannel> bitFieldChannels,
            IBitFieldChannelsFactory bitFieldChannelsFactory,
            IActiveOverlayGroups activeOverlayGroups,
            bool isFavourite,
            INotifiableValueFactory notifiableValueFactory,
            ThumbnailsFactory thumbnailsFactory,
            IAttachmentsCollection attachments,
            IVersionInfo sourceInfo = default,
            IVersionInfo applicationInfo = default,
            IVersionInfo fileFormatInfo = default,
            IGpsPoint minimumPoint = default,
            IGpsPoint maximumPoint = default,
            IGpsPoint centerPoint = default,
            Guid? trackId = default)
            : base(
                id,
                modifiedTime,
                userId,
                isLocal,
                isCloud,
                deleted,
                documentType,
                version,
                CurrentVersion,
                attachments)
        {
            // The internal constructor performs no null checks; every factory and collection
            // passed in is used or stored as given.
            this.Name = notifiableValueFactory.Create(name);
            this.Description = notifiableValueFactory.Create(description);
            this.ApplicationInfo = applicationInfo;
            this.SourceInfo = sourceInfo;
            this.FileFormatInfo = fileFormatInfo;
            this.CreatedTime = createdTime;
            this.LocalCreatedTime = localCreatedTime;
            this.Duration = duration;
            this.Epoch = epoch;
            this.UtcDifference = utcDifference;
            this.TimezoneName = timezoneName;
            this.SourceTag = sourceTag;
            this.Flags = notifiableValueFactory.Create(outingFlags);
            this.TypeTag = typeTag;
            this.EventGroups = eventGroups;
            this.OutingProperties = outingProperties;
            // Channel, bit field and video image collections are rewrapped by their factories with
            // this outing as owner rather than stored as passed.
            this.Channels = channelsFactory.Create(this, channels);
            this.BitFieldChannels = bitFieldChannelsFactory.Create(this, bitFieldChannels);
            this.VideoImages = videoImagesFactory.Create(this, videoImages);
            this.ActiveOverlayGroups = activeOverlayGroups;
            this.MinimumPoint = minimumPoint;
            this.MaximumPoint = maximumPoint;
            this.CenterPoint = centerPoint;
            this.m_trackId = trackId;
            this.IsFavourite = notifiableValueFactory.Create(isFavourite);
            this.m_thumbnailsFactory = thumbnailsFactory;
            // The thumbnails factory is kept so thumbnails can be rebuilt when the id changes.
            this.Thumbnails = thumbnailsFactory.Invoke(this);
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public INotifiableValue<string> Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public INotifiableValue<string> Description { get; }

        /// <summary>
        /// Gets the created time.
        /// </summary>
        /// <value>
        /// The created time.
        /// </value>
        public DateTime CreatedTime { get; protected set; }

        /// <summary>
        /// Gets the local created time.
        /// </summary>
        public DateTime LocalCreatedTime { get; protected set; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public TimeSpan Duration { get; protected set; }

        /// <summary>
        /// Gets the epoch.
        /// </summary>
        /// <value>
        /// The epoch.
        /// </value>
        public TimeSpan Epoch { get; }

        /// <summary>
        /// Gets the coordinated universal time offset.
        /// </summary>
        /// <remarks>
        /// The date and time for an outing that has been uploaded from a phone 10-hours ahead of UTC might have a
        /// local time of 2015-06-16T09:36:00. When this is stored in the UtcTicks field it will be converted to
        /// 2015-06-15T23:36:00. The UTC offset field will have a timespan of 10-hours.
        /// </remarks>
        /// <value>
        /// The UTC difference.
        /// </value>
        /// <value>
        /// The UTC time offset.
        /// </value>
        public TimeSpan UtcDifference { get; protected set; }

        /// <summary>
        /// Gets the name of the timezone.
        /// </summary>
        /// <value>
        /// The name of the timezone.
        /// </value>
        public string TimezoneName { get; }

        /// <summary>
        /// Gets the source tag.
        /// </summary>
        /// <value>
        /// The source tag.
        /// </value>
        public OutingSourceTag SourceTag { get; protected set; }

        /// <summary>
        /// Gets information about the original source this <see cref="IOuting"/> was created as by name and version.
        /// </summary>
        public IVersionInfo SourceInfo { get; protected set; }

        /// <summary>
        /// Gets information about the application that created this <see cref="IOuting"/> by name and version.
        /// </summary>
        public IVersionInfo ApplicationInfo { get; protected set; }

        /// <summary>
        /// Gets information about the format this <see cref="IOuting"/> has by name and version.
        /// </summary>
        public IVersionInfo FileFormatInfo { get; }

        /// <summary>
        /// Gets the flags.
        /// </summary>
        public INotifiableValue<OutingFlags> Flags { get; }

        /// <summary>
        /// Gets or sets the track type.
        /// </summary>
        /// <value>
        /// The track type.
        /// </value>
        [Obsolete("Use TypeTag instead.")]
        public OutingTrackType TrackType => this.TypeTag.ToOutingTrackType();

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type tag.
        /// </value>
        public OutingTypeTag TypeTag { get; private set; }

        /// <summary>
        /// Gets the outing properties.
        /// </summary>
        /// <value>
        /// The outing properties.
        /// </value>
        public IOutingProperties OutingProperties { get; protected set; }

        /// <summary>
        /// Gets the event groups.
        /// </summary>
        /// <value>
        /// The event groups.
        /// </value>
        public IEventGroups EventGroups { get; private set; }

        /// <summary>
        /// Gets the channels.
        /// </summary>
        /// <value>
        /// The channels.
        /// </value>
        public IChannels Channels { get; private set; }

        /// <summary>
        /// Gets the bit fields.
        /// </summary>
        /// <value>
        /// The bit fields.
        /// </value>
        public IBitFieldChannels BitFieldChannels { get; private set; }

        /// <summary>
        /// Gets the video images.
        /// </summary>
        /// <value>
        /// The video images.
        /// </value>
        public IVideoImages VideoImages { get; private set; }

        /// <summary>
        /// Gets the active overlay groups.
        /// </summary>
        /// <value>
        /// The active overlay groups.
        /// </value>
        /// <value>
        /// The active overlays.
        /// </value>
        public IActiveOverlayGroups ActiveOverlayGroups { get; private set; }

        /// <summary>
        /// Gets or sets the minimum GPS point.
        /// </summary>
        /// <value>
        /// The minimum point.
        /// </value>
        public IGpsPoint MinimumPoint { get; set; }

        /// <summary>
        /// Gets or sets the maximum GPS point.
        /// </summary>
        /// <value>
        /// The maximum point.
        /// </value>
        public IGpsPoint MaximumPoint { get; set; }

        /// <summary>
        /// Gets or sets the center GPS point.
        /// </summary>
        /// <value>
        /// The center point.
        /// </value>
        public IGpsPoint CenterPoint { get; set; }

        /// <summary>
        /// Gets or sets the track identifier.
        /// </summary>
        /// <value>
        /// The track identifier.
        /// </value>
        public Guid? TrackId
        {
            // Reads are not synchronised; the change event is raised on the thread that sets the
            // value.
            get
            {
                return this.m_trackId;
            }
            set
            {
                Guid? oldValue = this.m_trackId;
                // Nullable comparison: setting null over null, or the same Guid again, raises no
                // event.
                if (oldValue != value)
                {
                    this.m_trackId = value;
                    // The event fires after the field is updated, so handlers reading TrackId see
                    // the new value.
                    this.TrackIdChanged?.Invoke(this, new ValueChangedEventArgs<Guid?>(oldValue, value));
                }
            }
        }

        /// <summary>
        /// Occurs when track identifier changed.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<Guid?>> TrackIdChanged;

        /// <summary>
        /// Gets the thumbnails.
        /// </summary>
        /// <value>
        /// The thumbnails.
        /// </value>
        public IThumbnails Thumbnails { get; private set; }

        /// <summary>
        /// Gets the name of the block channel attachment.
        /// </summary>
        /// <param name="channelTag">The channel tag.</param>
        /// <returns>The attachment name.</returns>
        public string GetChannelBlockAttachmentName(string channelTag)
        {
            // The block attachment uses the header extension; for example, a channel tag "rpm"
            // gives "<id>_rpm.h".
            return this.GetChannelAttachmentName(channelTag, s_channelHeaderFileExtension);
        }

        /// <summary>
        /// Gets the name of the data channel attachment.
        /// </summary>
        /// <param name="channelTag">The channel tag.</param>
        /// <returns>The attachment name.</returns>
        public string GetChannelDataAttachmentName(string channelTag)
        {
            return this.GetChannelAttachmentName(channelTag, s_channelDataFileExtension);
        }

        /// <summary>
        /// Names take the form id_tag.ext and depend on Id, so they change when UpdateId assigns a
        /// new identifier.
        /// </summary>
        private string GetChannelAttachmentName(string channelTag, string fileExtension)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));

            // The id comes first, so attachments from different outings with the same channel tag
            // do not collide.
            return this.Id.ToSerializationString() + "_" + channelTag + "." + fileExtension;
        }

        /// <summary>
        /// Determines whether the data for the specified channel tag is present.
        /// </summary>
        /// <param name="channelTag">The channel tag.</param>
        /// <returns><see langword="true"/> if the data for the specified channel id
        /// is present; otherwise, <see langword="false"/>.</returns>
        public bool ContainsChannelData(string channelTag)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));

            var name = this.GetChannelBlockAttachmentName(channelTag);
            var name2 = this.GetChannelDataAttachmentName(channelTag);

            // Channel data counts as present only when both the header and the data attachments
            // exist; one alone returns false.
            return this.Attachments.Contains(name) && this.Attachments.Contains(name2);
        }

        /// <summary>
        /// Updates the identifier.
        /// </summary>
        /// <param name="id">The document identifier.</param>
        [Browsable(false)]
        public new void UpdateId(Guid id)
        {
            base.UpdateId(id);
            // Thumbnails are rebuilt after the base id update because they were built from the old
            // id.
            this.Thumbnails = this.m_thumbnailsFactory.Invoke(this);
        }

        /// <summary>
        /// Updates the duration of the <see cref="Outing"/>.
        /// </summary>
        /// <param name="duration">The duration.</param>
        /// <remarks>
        /// Note that this is currently used in the domain AddOperator to correct Duration to end at the point of
        /// a disconnect, when the Duration value stored in the <see cref="Outing"/> document entity
        /// is typically larger due to us over-allocating based on the expected duration of the recording
        /// as advertised by the logger. See AliveController.
        /// </remarks>
        [Browsable(false)]
        public void UpdateDuration(TimeSpan duration)
        {
            this.Duration = duration;
        }

        /// <summary>
        /// Updates the type of the track.
        /// </summary>
        /// <param name="trackType">The track type.</param>
        [Browsable(false)]
        [Obsolete("Use UpdateTypeTag instead.")]
        public void UpdateTrackType(OutingTrackType trackType)
        {
            this.TypeTag = trackType.FromOutingTrackType();
        }

        /// <summary>
        /// Updates the outing type tag.
        /// </summary>
        /// <param name="typeTag">The outing type.</param>
        [Browsable(false)]
        public void UpdateTypeTag(OutingTypeTag typeTag)
        {
            this.TypeTag = typeTag;
        }

        /// <summary>
        /// Offsets the created time. Local created time is also offsetted.
        /// </summary>
        /// <param name="offset">The offset.</param>
        [Browsable(false)]
        public void OffsetCreatedTime(TimeSpan offset)
        {
            // Both times move by the same offset, so the gap between UTC and local creation time
            // is kept.
            this.CreatedTime += offset;
            this.LocalCreatedTime += offset;
        }

        /// <summary>
        /// Updates the local created time.
        /// </summary>
        /// <param name="localCreatedTime">The local created time.</param>
        [Browsable(false)]
        public void UpdateLocalCreatedTime(DateTime localCreatedTime)
        {
            this.LocalCreatedTime = localCreatedTime;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is favourite.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is favourite; otherwise, <c>false</c>.
        /// </value>
        public INotifiableValue<bool> IsFavourite { get; }

        /// <summary>
        /// Performs the <see cref="IDocument.Update(IDocument)"></see> operation on a given
        /// <paramref name="other"></paramref> after the <paramref name="other"></paramref>
        /// argument had been validated.
        /// </summary>
        /// <param name="other">The other document, already validated.</param>
        protected override void OnUpdate([ValidatedNotNull] IOuting other)
        {
            // Scalar values are copied into the existing notifiable wrappers, so subscribers to
            // Name, Description, Flags and IsFavourite keep their handles and get change notices.
            this.Name.Value = other.Name.Value;
            this.Description.Value = other.Description.Value;
            this.Flags.Value = other.Flags.Value;
            this.MinimumPoint = other.MinimumPoint;
            this.MaximumPoint = other.MaximumPoint;
            this.CenterPoint = other.CenterPoint;
            // This goes through the property setter, so TrackIdChanged fires if the value differs.
            this.TrackId = other.TrackId;
            this.IsFavourite.Value = other.IsFavourite.Value;
            // Collections are taken by reference from the other outing, not copied, so the two
            // documents then share these objects. Duration, times, type tag, source and version
            // info are not updated here.
            this.OutingProperties = other.OutingProperties;
            this.EventGroups = other.EventGroups;
            this.VideoImages = other.VideoImages;
            this.Channels = other.Channels;
            this.BitFieldChannels = other.BitFieldChannels;
            this.ActiveOverlayGroups = other.ActiveOverlayGroups;
        }
    }
}
