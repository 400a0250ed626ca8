/*
 * Splits the distance from an origin GPS point, taken along the origin's heading, into
 * longitudinal and lateral components.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched;

public interface IGpsDistanceComponentCalculator
{
    (double longitudinalDistanceComponent, double lateralDistanceComponent) GetComponentsOfDistanceBetween(
        IGpsPoint originGpsPoint,
        double originHeading,
        IGpsPoint gpsPoint);
}
