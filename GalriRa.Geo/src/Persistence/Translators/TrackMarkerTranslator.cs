/*
 * Converts track markers between the persisted internal document and the domain ITrackMarker. The
 * left and right GPS points go through IGpsPointTranslator, and the domain object is built by the
 * injected TrackMarkerFactory delegate. Reading prefers the stored tag string and falls back to a
 * numeric marker type mapped through a fixed table. Writing stores only the tag string, so a
 * marker read through the fallback is saved back in tag form. Null input yields null in both
 * directions.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence.InternalDocuments.Translators;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using GpsPoint = GalriRa.Geo.Persistence.InternalDocuments.GpsPoint;
using TrackMarker = GalriRa.Geo.Persistence.InternalDocuments.TrackMarker;

namespace GalriRa.Geo.Persistence.Translators
{
    public class TrackMarkerTranslator
        : ITrackMarkerTranslator
    {
        private readonly IGpsPointTranslator m_gpsPointTranslator;
        private readonly TrackMarkerFactory m_trackMarkerFactory;

        /// <summary>
        /// Consulted only when a stored marker has no tag string; it maps each of the four
        /// TrackMarkerType values to its tag.
        /// </summary>
        [Obsolete("To be removed once old internal documents are no longer used")]
        private readonly IReadOnlyDictionary<TrackMarkerType, TrackMarkerTypeTag> m_trackMarkerTypeDictionary =
            new Dictionary<TrackMarkerType, TrackMarkerTypeTag>
            {
                { TrackMarkerType.Sector, TrackMarkerTypeTags.Sector },
                { TrackMarkerType.Start, TrackMarkerTypeTags.StartLine },
                { TrackMarkerType.Finish, TrackMarkerTypeTags.FinishLine },
                { TrackMarkerType.StartFinish, TrackMarkerTypeTags.StartFinishLine },
            };

        public TrackMarkerTranslator(IGpsPointTranslator gpsPointTranslator,
                                     TrackMarkerFactory trackMarkerFactory)
        {
            m_gpsPointTranslator = gpsPointTranslator ??
                throw new ArgumentNullException(nameof(gpsPointTranslator));

            m_trackMarkerFactory = trackMarkerFactory ??
                throw new ArgumentNullException(nameof(trackMarkerFactory));
        }

        public ITrackMarker? TranslateFrom(TrackMarker? internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                return null;
            }

            IGpsPoint left = m_gpsPointTranslator.TranslateFrom(internalDocumentComponent.Left);
            IGpsPoint right = m_gpsPointTranslator.TranslateFrom(internalDocumentComponent.Right);
            
            TrackMarkerTypeTag trackMarkerType;
            // A null or empty tag string sends the read to the numeric fallback; any other string
            // is wrapped as a tag exactly as stored.
            if (!string.IsNullOrEmpty(internalDocumentComponent.TrackMarkerTypeTag))
            {
                trackMarkerType = new TrackMarkerTypeTag(internalDocumentComponent.TrackMarkerTypeTag);
            }
            else
            {
                // The stored integer is cast to TrackMarkerType and looked up, and a value with no
                // entry in the table throws KeyNotFoundException.
                trackMarkerType = m_trackMarkerTypeDictionary[(TrackMarkerType)internalDocumentComponent.TrackMarkerType];
            }

            return m_trackMarkerFactory(trackMarkerType, left, right);
        }

        public TrackMarker? TranslateTo(ITrackMarker? documentComponent)
        {
            if (documentComponent == null)
            {
                return null;
            }

            GpsPoint left = m_gpsPointTranslator.TranslateTo(documentComponent.Left);
            GpsPoint right = m_gpsPointTranslator.TranslateTo(documentComponent.Right);

            // The numeric marker type field is not assigned here; the tag string alone carries the
            // type.
            return new TrackMarker
            {
                TrackMarkerTypeTag = documentComponent.TrackMarkerTypeTag.Value,
                Left = left,
                Right = right
            };
        }
    }
}
