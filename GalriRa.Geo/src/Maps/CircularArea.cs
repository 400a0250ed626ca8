/*
 * Immutable circle made of a GPS center point and a Distance radius.
 */
using GalriRa.Geo.Geodetics;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Geo.Maps;

[ExcludeFromCodeCoverage]
public record CircularArea(IGpsPoint2D Center, Distance Radius);
