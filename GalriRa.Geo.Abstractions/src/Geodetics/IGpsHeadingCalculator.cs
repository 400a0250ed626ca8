/*
 * Contract for the heading from fromPoint towards toPoint, so swapping the arguments asks for a
 * different heading.
 */
namespace GalriRa.Geo.Geodetics;

public interface IGpsHeadingCalculator
{
    double CalculateHeading(IGpsPoint fromPoint, IGpsPoint toPoint);
}
