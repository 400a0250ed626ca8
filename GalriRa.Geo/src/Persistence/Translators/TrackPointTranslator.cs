/*
 * Converts track points between the persisted internal document and the domain ITrackPoint. The
 * nested GPS point goes through IGpsPointTranslator, while heading, distance and satellite count
 * are copied unchanged. Reading builds the domain point through the injected TrackPointFactory
 * delegate, and writing fills a new internal TrackPoint directly. Null input returns null in
 * either direction.
 */
#nullable enable
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using GpsPoint = GalriRa.Geo.Persistence.InternalDocuments.GpsPoint;
using TrackPoint = GalriRa.Geo.Persistence.InternalDocuments.TrackPoint;

namespace GalriRa.Geo.Persistence.Translators
{
    public class TrackPointTranslator
        : ITrackPointTranslator
    {
        private readonly IGpsPointTranslator m_gpsPointTranslator;
        private readonly TrackPointFactory m_trackPointFactory;

        public TrackPointTranslator(IGpsPointTranslator gpsPointTranslator,
                                    TrackPointFactory trackPointFactory)
        {
            m_gpsPointTranslator = gpsPointTranslator.ThrowIfNull(nameof(gpsPointTranslator));
            m_trackPointFactory = trackPointFactory.ThrowIfNull(nameof(trackPointFactory));
        }

        public ITrackPoint? TranslateFrom(TrackPoint? internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                return null;
            }

            IGpsPoint gpsPoint = m_gpsPointTranslator.TranslateFrom(internalDocumentComponent.GpsPoint);

            // The factory delegate takes the GPS point, heading, distance and satellite count by
            // position, in this order.
            return m_trackPointFactory(gpsPoint,
                                       internalDocumentComponent.Heading,
                                       internalDocumentComponent.Distance,
                                       internalDocumentComponent.NumberOfSatellites);
        }

        /// <summary>
        /// Mirror of TranslateFrom: the same four values are copied back, with the GPS point
        /// converted to its internal form.
        /// </summary>
        public TrackPoint? TranslateTo(ITrackPoint? documentComponent)
        {
            if (documentComponent == null)
            {
                return null;
            }

            GpsPoint gpsPoint = m_gpsPointTranslator.TranslateTo(documentComponent.GpsPoint);

            return new TrackPoint
            {
                GpsPoint = gpsPoint,
                Heading = documentComponent.Heading,
                Distance = documentComponent.Distance,
                NumberOfSatellites = documentComponent.NumberOfSatellites
            };
        }
    }
}
