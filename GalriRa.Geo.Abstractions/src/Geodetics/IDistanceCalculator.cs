/*
 * Contract for the distance between two GPS points and for a total taken over a list of points.
 */
using System.Collections;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Geodetics;

public interface IDistanceCalculator
{
    double CalculateDistance(IGpsPoint point, IGpsPoint previousPoint);
    double CalculateTotalDistance(IList<IGpsPoint> points);
}
