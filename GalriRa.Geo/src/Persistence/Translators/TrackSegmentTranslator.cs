/*
 * Converts track segments between the persisted internal document and the domain ITrackSegment,
 * translating each contained point through ITrackPointTranslator and keeping the segment name.
 * Reading takes the segment type from the stored tag string when one is present, and otherwise
 * maps a numeric type through a fixed table. The domain segment is then built by the
 * TrackSegmentFactory delegate. Writing stores only the tag string. A missing point list becomes
 * an empty list in both directions, and null input yields null.
 */
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence.InternalDocuments.Translators;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using TrackPoint = GalriRa.Geo.Persistence.InternalDocuments.TrackPoint;
using TrackSegment = GalriRa.Geo.Persistence.InternalDocuments.TrackSegment;

namespace GalriRa.Geo.Persistence.Translators
{
    public class TrackSegmentTranslator
        : ITrackSegmentTranslator
    {
        private readonly ITrackPointTranslator m_trackPointTranslator;
        private readonly TrackSegmentFactory m_trackSegmentFactory;

        /// <summary>
        /// Used only for stored segments that have no tag string; it covers the three
        /// TrackSegmentType values.
        /// </summary>
        [Obsolete]
        private readonly IReadOnlyDictionary<TrackSegmentType, TrackSegmentTypeTag> m_trackSegmentTypeDictionary =
            new Dictionary<TrackSegmentType, TrackSegmentTypeTag>
            {
                { TrackSegmentType.Straight, TrackSegmentTypeTags.Straight },
                { TrackSegmentType.CornerLeft, TrackSegmentTypeTags.CornerLeft },
                { TrackSegmentType.CornerRight, TrackSegmentTypeTags.CornerRight },
            };

        public TrackSegmentTranslator(ITrackPointTranslator trackPointTranslator,
                                      TrackSegmentFactory trackSegmentFactory)
        {
            m_trackPointTranslator = trackPointTranslator ??
                throw new ArgumentNullException(nameof(trackPointTranslator));

            m_trackSegmentFactory = trackSegmentFactory ??
                throw new ArgumentNullException(nameof(trackSegmentFactory));
        }

        public ITrackSegment? TranslateFrom(TrackSegment? internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                return null;
            }

            TrackSegmentTypeTag trackSegmentType;
            if (!string.IsNullOrEmpty(internalDocumentComponent.TrackSegmentTypeTag))
            {
                trackSegmentType = new TrackSegmentTypeTag(internalDocumentComponent.TrackSegmentTypeTag);
            }
            else
            {
                // An integer outside the table's three entries throws KeyNotFoundException.
                trackSegmentType = m_trackSegmentTypeDictionary[(TrackSegmentType)internalDocumentComponent.TrackSegmentType];
            }

            // Select is lazy: the point translator runs only when ToList materializes the sequence
            // below, once per stored point and in order.
            IEnumerable<ITrackPoint>? trackPoints = internalDocumentComponent.Points?
                .Select(p => m_trackPointTranslator.TranslateFrom(p));

            if (trackPoints == null)
            {
                trackPoints = new List<ITrackPoint>();
            }

            List<ITrackPoint> points = trackPoints.ToList();

            return m_trackSegmentFactory(internalDocumentComponent.Name, trackSegmentType, points);
        }

        public TrackSegment? TranslateTo(ITrackSegment? documentComponent)
        {
            if (documentComponent == null)
            {
                return null;
            }

            // When Points is null the whole chain yields null despite the null-forgiving operator,
            // which only silences the compiler; the check below then substitutes an empty list.
            List<TrackPoint> trackPoints = (documentComponent.Points?
                .Select(p => m_trackPointTranslator.TranslateTo(p)))?
                .ToList()!;

            if (trackPoints == null)
            {
                trackPoints = new List<TrackPoint>();
            }

            // The numeric segment type field is not assigned here.
            return new TrackSegment
            {
                Name = documentComponent.Name,
                TrackSegmentTypeTag = documentComponent.TrackSegmentTypeTag.Value,
                Points = trackPoints
            };
        }
    }
}
