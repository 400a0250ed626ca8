/*
 * Maps a track between the persisted internal Track document and the domain Tracks.Track,
 * extending DocumentBaseTranslator with DocumentType.Track, the attachment translator and the
 * collection factory. Reading parses the string ids, converts the stored times, and translates the
 * nested track definition and track sources. It then passes the injected factories into the domain
 * track. Writing sets only the name, description, creation time, flags, definition, favourite flag
 * and sources, unwrapping each from its Value property. The attachments collection factory is kept
 * here as well so that every track that is read receives it.
 */
#nullable enable
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;
using TrackSource = GalriRa.Geo.Persistence.InternalDocuments.TrackSource;
using TrackDefinition = GalriRa.Geo.Persistence.InternalDocuments.TrackDefinition;

namespace GalriRa.Geo.Persistence.Translators
{
    public class TrackTranslator
        : DocumentBaseTranslator<Track, ITrack>, ITrackTranslator
    {
        private readonly INotifiableValueFactory m_notifiableValueFactory;
        private readonly ITrackDefinitionTranslator m_trackDefinitionTranslator;
        private readonly ThumbnailsFactory m_thumbnailsFactory;
        private readonly IAttachmentsCollectionFactory m_attachmentsCollectionFactory;

        public TrackTranslator(IAttachmentTranslator attachmentTranslator,
                               IAttachmentsCollectionFactory attachmentsCollectionFactory,
                               INotifiableValueFactory notifiableValueFactory,
                               ITrackDefinitionTranslator trackDefinitionTranslator,
                               ThumbnailsFactory thumbnailsFactory)
            : base(DocumentType.Track, attachmentTranslator, attachmentsCollectionFactory)
        {
            m_attachmentsCollectionFactory = attachmentsCollectionFactory;
            m_notifiableValueFactory = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
            m_trackDefinitionTranslator = trackDefinitionTranslator.ThrowIfNull(nameof(trackDefinitionTranslator));
            m_thumbnailsFactory = thumbnailsFactory.ThrowIfNull(nameof(thumbnailsFactory));
        }

        protected override ITrack TranslateFromInternalDocument(Track internalDocument, IAttachmentsCollection attachments)
        {
            internalDocument.ThrowIfNull(nameof(internalDocument));
            attachments.ThrowIfNull(nameof(attachments));

            ITrackDefinition trackDefinition = m_trackDefinitionTranslator.TranslateFrom(internalDocument.TrackDefinition);

            // Each stored source becomes a domain TrackSource, and Version.Parse throws on a
            // malformed version string, so one bad entry fails the whole read.
            IReadOnlyList<Tracks.TrackSource>? trackSources = internalDocument.TrackSources?
                .Select(i => new Tracks.TrackSource(i.SourceTag, Version.Parse(i.Version)))
                .ToArray();
            // A document with no sources list yields an empty array, so this path never hands null
            // sources to the domain track.
            if (trackSources == null)
            {
                trackSources = Array.Empty<Tracks.TrackSource>();
            }

            // Id and UserId must be valid GUID strings or Guid.Parse throws. ModifiedTime is read
            // as a Unix epoch timestamp and CreatedTime as UTC ticks.
            return new Tracks.Track(Guid.Parse(internalDocument.Id),
                                    ConvertFromUnixEpochTimestamp(internalDocument.ModifiedTime),
                                    Guid.Parse(internalDocument.UserId),
                                    internalDocument.IsLocal,
                                    internalDocument.IsCloud,
                                    internalDocument.Deleted,
                                    internalDocument.Version,
                                    attachments,
                                    internalDocument.Name,
                                    internalDocument.Description,
                                    ConvertFromUtcTicks(internalDocument.CreatedTime),
                                    (TrackFlags)internalDocument.Flags,
                                    trackDefinition,
                                    internalDocument.IsFavourite,
                                    m_notifiableValueFactory,
                                    m_thumbnailsFactory,
                                    m_attachmentsCollectionFactory,
                                    trackSources);
        }

        protected override Track TranslateToInternalDocument(ITrack document)
        {
            document.ThrowIfNull(nameof(document));

            // The definition is unwrapped from its Value before translation, like the other values
            // set below.
            TrackDefinition trackDefinition = m_trackDefinitionTranslator.TranslateTo(document.TrackDefinition.Value);

            // Version.ToString(4) requires all four version components to be defined and throws
            // ArgumentException otherwise. A null source list stays null here, whereas reading
            // turns it into an empty array.
            List<TrackSource>? trackSources = document.TrackSources?
                .Select(d => new TrackSource
                {
                    SourceTag = d.SourceTag,
                    Version = d.Version.ToString(4)
                })
                .ToList();

            // CreatedTime is stored as raw ticks, the form ConvertFromUtcTicks reads back, and
            // Flags is stored as its integer value.
            return new Track
            {
                Name = document.Name.Value,                
                Description = document.Description.Value,
                CreatedTime = document.CreatedTime.Ticks,
                Flags = (int)document.Flags.Value,
                TrackDefinition = trackDefinition,
                IsFavourite = document.IsFavourite.Value,
                TrackSources = trackSources
            };
        }
    }
}
