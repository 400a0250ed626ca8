/*
 * Converts track definitions both ways between the stored internal document and the domain model.
 * Each direction returns null for null input, hands the three GPS points to the point translator
 * and each marker and segment to its own translator, and turns a null marker or segment collection
 * into an empty list. Reading takes the track type from the string tag when one is set and
 * otherwise maps the legacy numeric track type. Writing stores only the tag's value. The direction
 * enum is cast to and from an integer, so stored numbers follow the enum's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using GpsPoint = GalriRa.Geo.Persistence.InternalDocuments.GpsPoint;

namespace GalriRa.Geo.Persistence.Translators
{
    /// <summary>
    /// A translator for <see cref="Tracks.TrackDefinition"/> such that internal document is translated from and
    /// document component is translated to.
    /// </summary>
    public class TrackDefinitionTranslator : ITrackDefinitionTranslator
    {
        /// <summary>
        /// The four collaborators are set once at construction, and each one is required; passing
        /// null for any of them throws ArgumentNullException.
        /// </summary>
        private readonly IGpsPointTranslator m_gpsPointTranslator;
        private readonly ITrackMarkerTranslator m_trackMarkerTranslator;
        private readonly ITrackSegmentTranslator m_trackSegmentTranslator;
        private readonly Tracks.TrackDefinitionFactory m_trackDefinitionFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="TrackDefinitionTranslator"/> class.
        /// </summary>
        public TrackDefinitionTranslator(
            IGpsPointTranslator gpsPointTranslator,
            ITrackMarkerTranslator trackMarkerTranslator,
            ITrackSegmentTranslator trackSegmentTranslator,
            Tracks.TrackDefinitionFactory trackDefinitionFactory)
        {
            m_gpsPointTranslator = gpsPointTranslator ?? throw new ArgumentNullException(nameof(gpsPointTranslator));
            
            m_trackMarkerTranslator =
                trackMarkerTranslator ?? throw new ArgumentNullException(nameof(trackMarkerTranslator));
            
            m_trackSegmentTranslator =
                trackSegmentTranslator ?? throw new ArgumentNullException(nameof(trackSegmentTranslator));
            
            m_trackDefinitionFactory =
                trackDefinitionFactory ?? throw new ArgumentNullException(nameof(trackDefinitionFactory));
        }

        /// <inheritdoc/>
        public Tracks.ITrackDefinition TranslateFrom(TrackDefinition internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                return null;
            }

            // A point comes back null when the stored point is null, and it is passed to the
            // factory unchanged.
            IGpsPoint minimumPoint = m_gpsPointTranslator.TranslateFrom(internalDocumentComponent.MinimumPoint);
            IGpsPoint maximumPoint = m_gpsPointTranslator.TranslateFrom(internalDocumentComponent.MaximumPoint);
            IGpsPoint centerPoint = m_gpsPointTranslator.TranslateFrom(internalDocumentComponent.CenterPoint);
            // A null marker collection becomes an empty list, so the factory always gets a list. A
            // collection that holds null entries still hands each entry to the marker translator.
            List<Tracks.ITrackMarker> markers = internalDocumentComponent.Markers
                ?.Select(p => m_trackMarkerTranslator.TranslateFrom(p)).ToList()
                ?? new List<Tracks.ITrackMarker>();

            List<Tracks.ITrackSegment> segments = internalDocumentComponent.Segments
                ?.Select(p => m_trackSegmentTranslator.TranslateFrom(p)).ToList()
                ?? new List<Tracks.ITrackSegment>();

            // Stays at its default when the string tag is empty and the legacy number is not
            // recognised. For example, an empty tag with TrackType 2 reaches the factory with the
            // default tag.
            TrackTypeTag trackTypeTag = default;

            // A non-empty string tag wins over the legacy numeric TrackType, even when both are
            // stored.
            if (!string.IsNullOrEmpty(internalDocumentComponent.TrackTypeTag))
            {
                trackTypeTag = new TrackTypeTag(internalDocumentComponent.TrackTypeTag);
            }
            else
            {
#pragma warning disable CS0618
                switch (internalDocumentComponent.TrackType)
                {
                    case 0: trackTypeTag = TrackTypeTags.Circuit; break;
                    case 1: trackTypeTag = TrackTypeTags.Autocross; break;
                }
#pragma warning restore CS0618
            }

            // The stored integer is cast straight to TrackDirection. In C# that cast never throws,
            // so a number outside the enum becomes an unnamed enum value.
            return m_trackDefinitionFactory(
                trackTypeTag,
                (Tracks.TrackDirection) internalDocumentComponent.TrackDirection,
                internalDocumentComponent.Length,
                minimumPoint,
                maximumPoint,
                centerPoint,
                markers,
                segments);
        }

        /// <inheritdoc/>
        public TrackDefinition TranslateTo(Tracks.ITrackDefinition documentComponent)
        {
            if (documentComponent == null)
            {
                return null;
            }

            GpsPoint minimumPoint = m_gpsPointTranslator.TranslateTo(documentComponent.MinimumPoint);
            GpsPoint maximumPoint = m_gpsPointTranslator.TranslateTo(documentComponent.MaximumPoint);
            GpsPoint centerPoint = m_gpsPointTranslator.TranslateTo(documentComponent.CenterPoint);
            List<TrackMarker> markers = documentComponent.Markers
                ?.Select(p => m_trackMarkerTranslator.TranslateTo(p)).ToList()
                ?? new List<TrackMarker>();
            
            List<TrackSegment> segments = documentComponent.Segments
                ?.Select(p => m_trackSegmentTranslator.TranslateTo(p)).ToList()
                ?? new List<TrackSegment>();

            // Only the string tag is written. The legacy numeric TrackType is not set here, so
            // reading this record back always takes the tag branch when the tag is non-empty.
            return new TrackDefinition
            {
                TrackTypeTag = documentComponent.TrackTypeTag.Value,
                TrackDirection = (int) documentComponent.TrackDirection,
                Length = documentComponent.Length,
                MinimumPoint = minimumPoint,
                MaximumPoint = maximumPoint,
                CenterPoint = centerPoint,
                Markers = markers,
                Segments = segments
            };
        }
    }
}
