/*
 * Builds a circular area that encloses a GPS bounding box, taken from either an outing's recorded
 * minimum and maximum points or a track definition's points. Null is returned when those points
 * are unavailable. The centre is the mean of the two corners' latitude, longitude and altitude.
 * The radius is the distance from the maximum corner to that centre, as measured by the injected
 * calculator.
 */
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Maps;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter.Tracks
{
    public class CircularAreaCalculator : ICircularAreaCalculator
    {
        private readonly GpsPointSiFactory m_gpsPointSiFactory;
        private readonly IDistanceCalculator m_distanceCalculator;

        public CircularAreaCalculator(GpsPointSiFactory gpsPointSiFactory, IDistanceCalculator distanceCalculator)
        {
            m_gpsPointSiFactory = gpsPointSiFactory.ThrowIfNull(nameof(gpsPointSiFactory));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
        }

        public CircularArea? Calculate(IOuting outing)
        {
            outing.ThrowIfNull(nameof(outing));
            // The null-forgiving operators rely on HasGpsMetrics having returned true for this
            // outing.
            if (outing.HasGpsMetrics())
                return TryCreateCircularArea(outing.MinimumPoint!, outing.MaximumPoint!);
            else
                return null;
        }

        public CircularArea? Calculate(ITrack track)
        {
            track.ThrowIfNull(nameof(track));
            var trackDefinition = track.TrackDefinition.Value;

            // Both points must be IGpsPoint instances; any other value, or a missing definition,
            // gives null.
            if (trackDefinition is not null &&
                trackDefinition.MinimumPoint is IGpsPoint minimumPoint &&
                trackDefinition.MaximumPoint is IGpsPoint maximumPoint)
            {
                return TryCreateCircularArea(minimumPoint, maximumPoint);
            }

            return null;
        }

        /// <summary>
        /// Always builds an area and never returns null. Example: corners (10, 20, 100) and (12,
        /// 24, 200) give the centre (11, 22, 150), and the radius is the distance from (12, 24,
        /// 200) to that centre.
        /// </summary>
        private CircularArea TryCreateCircularArea(IGpsPoint minimumPoint, IGpsPoint maximumPoint)
        {
            var meanPoint = m_gpsPointSiFactory(
                (minimumPoint.Latitude + maximumPoint.Latitude) / 2d,
                (minimumPoint.Longitude + maximumPoint.Longitude) / 2d,
                (minimumPoint.Altitude + maximumPoint.Altitude) / 2d);

            var distance = new Distance(m_distanceCalculator.CalculateDistance(maximumPoint, meanPoint));

            return new CircularArea(meanPoint, distance);
        }
    }
}
