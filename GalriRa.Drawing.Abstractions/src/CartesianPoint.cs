/*
 * An immutable float X/Y point with value equality, excluded from code coverage.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Drawing
{
    [ExcludeFromCodeCoverage]
    public readonly record struct CartesianPoint(float X, float Y);
}
