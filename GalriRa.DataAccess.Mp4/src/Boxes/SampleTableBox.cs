/*
 * Immutable record grouping a track's sample description, time-to-sample, sample-to-chunk, sample
 * size and chunk offset boxes into one "stbl" full box, typed by sample entry.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

[ExcludeFromCodeCoverage]
public record SampleTableBox<T>
    (IReadOnlyList<byte> Flags,
    byte Version,
    SampleDescriptionBox<T> SampleDescription,
    TimeToSampleBox TimeToSample,
    SampleToChunkBox SampleToChunk,
    SampleSizeBox SampleSize,
    BaseChunkOffsetBox ChunkOffset) :
    FullBox("stbl", Flags, Version) where T : ISampleEntry;
