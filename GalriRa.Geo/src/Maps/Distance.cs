/*
 * Immutable length in meters; Miles and Kilometers are recomputed from Meters on every read.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Geo.Maps;

[ExcludeFromCodeCoverage]
public record Distance(double Meters)
{
  public double Miles => Meters * 0.000621371;
  public double Kilometers => Meters * 0.001;
}
