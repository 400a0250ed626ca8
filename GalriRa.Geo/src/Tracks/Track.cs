/*
 * Models a stored track document on top of the shared document base. Its name, description, flags,
 * favourite mark and track definition are each held in a notifiable value wrapper, alongside a
 * creation time, thumbnails and a read-only list of sources. Three constructors feed the same
 * Populate step: one for a new named track, one for a new track with a caller-chosen id and
 * optional name, and an internal one that restores stored fields. Updates from another instance
 * write into the existing wrappers, and Clone builds a separate copy through the id constructor.
 */
namespace GalriRa.Geo.Tracks {
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Qualefen.Attributes;
   using Qualefen.Data;
   using GalriRa.Persistence;
   using GalriRa.Persistence.Documents;
   using GalriRa.Persistence.Sync;
   using static Qualefen.Extensions.ThrowHelper;
   using static Qualefen.Extensions.StringExtensions;

   public class Track : DocumentBase<ITrack>, ITrack {
      private readonly INotifiableValueFactory m_notifiableValueFactory;
      private readonly ThumbnailsFactory m_thumbnailsFactory;
      private readonly IAttachmentsCollectionFactory m_attachmentsFactory;
      /// <summary>
      /// New tracks pass this value in both version positions of the base constructor, whereas the
      /// internal constructor passes the stored version first, so a restored track can carry an
      /// older version than this one.
      /// </summary>
      public const int CurrentVersion = 7;

      /// <summary>
      /// Creates a new track for a user; the name must not be null or whitespace, and the creation
      /// time is the base document's ModifiedTime at construction, since that is what Populate
      /// receives.
      /// </summary>
      public Track(string name,
                   ITrackDefinition trackDefinition,
                   Guid userId,
                   INotifiableValueFactory notifiableValueFactory,
                   ThumbnailsFactory thumbnailsFactory,
                   IAttachmentsCollectionFactory attachmentsFactory,
                   IReadOnlyList<TrackSource> trackSources,
                   TrackFlags trackFlags = TrackFlags.Enabled | TrackFlags.Visible,
                   string description = null)
         : base(userId, DocumentType.Track, CurrentVersion, CurrentVersion, attachmentsFactory) {

         trackDefinition.ThrowIfNull(nameof(TrackDefinition));

         m_notifiableValueFactory = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
         m_thumbnailsFactory = thumbnailsFactory.ThrowIfNull(nameof(thumbnailsFactory));
         m_attachmentsFactory = attachmentsFactory;
         
         name.ThrowIfNullOrWhiteSpace(nameof(name));

         Populate(name, description, ModifiedTime, trackFlags, trackDefinition, false, trackSources);
      }

      /// <summary>
      /// Unlike the first constructor, this one takes the id from the caller and passes the current
      /// UTC time, local, not cloud and not archived to the base. Nothing here validates the name,
      /// so it may be null.
      /// </summary>
      public Track(Guid trackId,
                   ITrackDefinition trackDefinition,
                   Guid userId,
                   INotifiableValueFactory notifiableValueFactory,
                   ThumbnailsFactory thumbnailsFactory,
                   IAttachmentsCollectionFactory attachmentsFactory,
                   IReadOnlyList<TrackSource> trackSources,
                   TrackFlags trackFlags = TrackFlags.Enabled | TrackFlags.Visible,
                   string name = default,
                   string description = null)
         : base(trackId, DateTime.UtcNow, userId, true, false, false, DocumentType.Track, CurrentVersion, CurrentVersion, attachmentsFactory.ThrowIfNull(nameof(attachmentsFactory)).Create()) {

         // The attachments factory is null-checked inside the base call because the base
         // constructor runs before this body and needs the collection the factory creates.
         trackDefinition.ThrowIfNull(nameof(trackDefinition));

         m_notifiableValueFactory = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
         m_thumbnailsFactory = thumbnailsFactory.ThrowIfNull(nameof(thumbnailsFactory));
         m_attachmentsFactory = attachmentsFactory;

         Populate(name, description, ModifiedTime, trackFlags, trackDefinition, false, trackSources);
      }

      /// <summary>
      /// Restores a track from stored fields, keeping the stored version, creation time and
      /// favourite flag; only the three factories are null-checked here.
      /// </summary>
      internal Track(Guid id,
                     DateTime modifiedTime,
                     Guid userId,
                     bool isLocal,
                     bool isCloud,
                     bool archived,
                     int version,
                     IAttachmentsCollection attachments,
                     string name,
                     string description,
                     DateTime createdTime,
                     TrackFlags trackFlags,
                     ITrackDefinition trackDefinition,
                     bool isFavourite,
                     INotifiableValueFactory notifiableValueFactory,
                     ThumbnailsFactory thumbnailsFactory,
                     IAttachmentsCollectionFactory attachmentsFactory,
                     IReadOnlyList<TrackSource> trackSources) 
         : base(id, modifiedTime, userId, isLocal, isCloud, archived, DocumentType.Track, version, CurrentVersion, attachments) {

         m_notifiableValueFactory = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
         m_thumbnailsFactory = thumbnailsFactory.ThrowIfNull(nameof(thumbnailsFactory));
         m_attachmentsFactory = attachmentsFactory.ThrowIfNull(nameof(attachmentsFactory));

         Populate(name, description, createdTime, trackFlags, trackDefinition, isFavourite, trackSources);
      }

      public INotifiableValue<string> Name { get; private set; }
      public INotifiableValue<string> Description { get; private set; }
      public DateTime CreatedTime { get; private set; }
      public INotifiableValue<TrackFlags> Flags { get; private set; }
      public INotifiableValue<ITrackDefinition> TrackDefinition { get; private set; }
      /// <summary>
      /// Starts as an empty array that Populate replaces; a null sources list makes Populate throw
      /// after the other properties are already assigned.
      /// </summary>
      public IReadOnlyList<TrackSource> TrackSources { get; private set; } = Array.Empty<TrackSource>();
      public IThumbnails Thumbnails { get; private set; }
      public INotifiableValue<bool> IsFavourite { get; private set; }

      private void Populate(string name,
                            string description,
                            DateTime createdTime,
                            TrackFlags trackFlags,
                            ITrackDefinition trackDefinition,
                            bool isFavourite,
                            IReadOnlyList<TrackSource> trackSources) {

         Name = m_notifiableValueFactory.Create(name);
         Description = m_notifiableValueFactory.Create(description);
         CreatedTime = createdTime;
         Flags = m_notifiableValueFactory.Create(trackFlags);
         TrackDefinition = m_notifiableValueFactory.Create(trackDefinition);
         // The thumbnails factory receives this track mid-construction: Name, Description, Flags
         // and TrackDefinition are set, but IsFavourite is still null and TrackSources still the
         // empty default.
         Thumbnails = m_thumbnailsFactory(this);
         IsFavourite = m_notifiableValueFactory.Create(isFavourite);
         TrackSources = trackSources.ThrowIfNull(nameof(trackSources));
      }

      /// <summary>
      /// Assigns name, description, flags and definition through the existing wrappers instead of
      /// replacing them, so code holding those wrapper objects sees the new values; creation time,
      /// sources, favourite and thumbnails keep this instance's values.
      /// </summary>
      protected override void OnUpdate([ValidatedNotNull] ITrack other) {
         Name.Value = other.Name.Value;
         Description.Value = other.Description.Value;
         Flags.Value = other.Flags.Value;
         TrackDefinition.Value = other.TrackDefinition.Value;
      }

      /// <summary>
      /// The copy is a new document with a fresh identity from the id constructor, which also takes
      /// a track without a name; the definition is cloned deeply and the sources array is copied,
      /// while the source items are shared.
      /// </summary>
      public ITrack Clone() {
         // No flags argument is given, so the clone gets the default Enabled and Visible flags
         // whatever this track's flags are, and its creation time is its own ModifiedTime rather
         // than this track's CreatedTime.
         var clone = new Track(Guid.NewGuid(), TrackDefinition.Value.Clone(), UserId, m_notifiableValueFactory, m_thumbnailsFactory, m_attachmentsFactory, TrackSources.ToArray(), name: Name.Value, description: Description.Value);
         // The id constructor has no favourite parameter and starts the mark at false, so the
         // value is copied afterwards.
         clone.IsFavourite.Value = IsFavourite.Value;

         return clone;
      }
   }
}
