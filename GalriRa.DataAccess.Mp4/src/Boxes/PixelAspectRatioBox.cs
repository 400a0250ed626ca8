/*
 * Carries the horizontal and vertical spacing of a "pasp" box as an immutable record; Deconstruct
 * returns both values in constructor order for tuple-style deconstruction.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes
{

/// <summary>
/// PASPBOX
/// </summary>
[ExcludeFromCodeCoverage]
public record PixelAspectRatioBox : Box
{
    public PixelAspectRatioBox(uint HSpacing, uint VSpacing)
        : base("pasp")
    {
        this.HSpacing = HSpacing;
        this.VSpacing = VSpacing;
    }

    public uint HSpacing { get; init; }

    public uint VSpacing { get; init; }

    public void Deconstruct(out uint HSpacing, out uint VSpacing)
    {
        HSpacing = this.HSpacing;
        VSpacing = this.VSpacing;
    }

    }
}
