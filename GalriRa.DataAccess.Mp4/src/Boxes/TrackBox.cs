/*
 * Immutable "trak" record carrying a time offset, a sample count and the track's chunks.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

[ExcludeFromCodeCoverage]
public record TrackBox(double TimeOffset, uint SampleCount, IReadOnlyList<Chunk> Chunks) :
    Box("trak");
