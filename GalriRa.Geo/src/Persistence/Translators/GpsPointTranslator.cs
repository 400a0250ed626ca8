using System;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Persistence.InternalDocuments;
using GpsPoint = GalriRa.Geo.Persistence.InternalDocuments.GpsPoint;

namespace GalriRa.Geo.Persistence.Translators
{
    /// <summary>
    /// A translator for <see cref="GpsPoint"/> such that internal document is translated from and document component is
    /// translated to. The point <c>null</c> is translated to <c>null</c>.
    /// </summary>
    public class GpsPointTranslator : IGpsPointTranslator
    {
        /// <summary>
        /// The factory takes latitude and longitude only, so altitude is not restored.
        /// </summary>
        private readonly GpsPointRadiansFactory m_gpsPointFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="GpsPointTranslator"/> class.
        /// </summary>
        /// <param name="gpsPointFactory">The GPS point factory.</param>
        public GpsPointTranslator(GpsPointRadiansFactory gpsPointFactory)
        {
            m_gpsPointFactory = gpsPointFactory ?? throw new ArgumentNullException(nameof(gpsPointFactory));
        }

        /// <inheritdoc/>
        public IGpsPoint TranslateFrom(GpsPoint internalDocumentComponent)
        {
            // Null is passed through both ways so optional points, such as a missing centre,
            // survive a round trip.
            if (internalDocumentComponent == null)
            {
                return null;
            }

            return m_gpsPointFactory(internalDocumentComponent.Latitude, internalDocumentComponent.Longitude);
        }

        /// <inheritdoc/>
        public GpsPoint TranslateTo(IGpsPoint documentComponent)
        {
            if (documentComponent == null)
            {
                return null;
            }

            // Only latitude and longitude are stored; any altitude is dropped on the way to the
            // document.
            return new GpsPoint
            {
                Latitude = documentComponent.Latitude,
                Longitude = documentComponent.Longitude
            };
        }
    }
}
