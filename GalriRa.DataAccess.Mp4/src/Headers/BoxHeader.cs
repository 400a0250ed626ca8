namespace GalriRa.DataAccess.Mp4.Headers;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents a MP4 box header.
/// </summary>
/// <param name="FourCC">The FourCC of the box.</param>
/// <param name="RawFourCC">The raw FourCC of the box.</param>
/// <param name="Size">The size of the box header.</param>
/// <param name="BoxSize">The size of the box in bytes.</param>
/// <param name="BoxHeaderType">The type of box that was read.</param>
[ExcludeFromCodeCoverage]
public record BoxHeader(string FourCC, uint RawFourCC, uint Size, ulong BoxSize, BoxHeaderType BoxHeaderType);
