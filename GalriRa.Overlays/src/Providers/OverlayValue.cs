/*
 * A numeric overlay value with the time it belongs to, as a value-equality record struct.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Overlays.Providers
{
    [ExcludeFromCodeCoverage]
    public record struct OverlayValue (double Value, TimeSpan Time);
}
