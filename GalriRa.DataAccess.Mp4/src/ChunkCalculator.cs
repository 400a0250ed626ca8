/*
 * Turns a track's sample tables into chunks, each with an offset, a zero-based index, a sample
 * count and a byte size. Calculate first expands the run-length sample-to-chunk entries into one
 * (sample count, byte size) pair per chunk. It then pairs the Nth chunk offset with the Nth pair.
 * Tables that disagree raise Mp4ReadException, and an offset box of any other type raises
 * InvalidOperationException.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.DataAccess.Mp4
{
    public class ChunkCalculator : IChunkCalculator
    {
        public ChunkCalculator()
        {

        }

        public IReadOnlyList<Chunk> Calculate(SampleSizeBox sampleSizeBox, BaseChunkOffsetBox baseChunkOffsetBox, SampleToChunkBox sampleToChunkBox)
        {
            _ = sampleSizeBox.ThrowIfNull(nameof(sampleSizeBox));
            _ = baseChunkOffsetBox.ThrowIfNull(nameof(baseChunkOffsetBox));
            _ = sampleToChunkBox.ThrowIfNull(nameof(sampleToChunkBox));

            var chunkCounts = CalculateChunkSamples(sampleToChunkBox, sampleSizeBox, baseChunkOffsetBox.ChunkCount);
            return BuildChunks(baseChunkOffsetBox, chunkCounts);
        }

        private static List<Chunk> BuildChunks(BaseChunkOffsetBox baseChunkOffsetBox, List<(uint samplesInChunk, ulong chunkSize)> chunkCounts)
        {
            var chunks = new List<Chunk>(chunkCounts.Count);

            var index = 0U;
            if (baseChunkOffsetBox is LargeChunkOffsetBox largeChunkOffsetBox)
            {
                foreach (var chunkOffset in largeChunkOffsetBox.ChunkOffsets)
                {
                    // More offsets than pairs is an error; fewer offsets just yield fewer chunks
                    // and leave the trailing pairs unused.
                    if (index >= chunkCounts.Count)
                    {
                        throw new Mp4ReadException("Chunk offset entries exceed the described chunks.");
                    }

                    var (samples, size) = chunkCounts[(int)index];
                    chunks.Add(CreateNewChunk(chunkOffset, index++, size, samples));
                }
            }
            else if (baseChunkOffsetBox is ChunkOffsetBox chunkOffsetBox)
            {
                foreach (var chunkOffset in chunkOffsetBox.ChunkOffsets)
                {
                    if (index >= chunkCounts.Count)
                    {
                        throw new Mp4ReadException("Chunk offset entries exceed the described chunks.");
                    }

                    var (samples, size) = chunkCounts[(int)index];
                    chunks.Add(CreateNewChunk(chunkOffset, index++, size, samples));
                }
            }
            else
            {
                throw new InvalidOperationException($"Unsupported offset box ({baseChunkOffsetBox.GetType()})");
            }

            return chunks;
        }

        private static List<(uint, ulong)> CalculateChunkSamples(SampleToChunkBox sampleToChunks, SampleSizeBox sampleSizeBox, long totalChunks)
        {
            var chunkCounts = new List<(uint, ulong)>();

            // Both lists are indexed up to EntryCount below, so each must hold at least that many
            // entries.
            if (sampleToChunks.FirstChunks.Count() < (long)sampleToChunks.EntryCount
                || sampleToChunks.SamplesPerChunks.Count() < (long)sampleToChunks.EntryCount)
            {
                throw new Mp4ReadException("Sample to chunk entry count exceeds the stored entries.");
            }

            // A nonzero SampleSize means every sample has that size and the table is ignored;
            // otherwise the table length is counted once here rather than once per chunk.
            var sampleSizeCount = sampleSizeBox.SampleSize > 0 ? 0 : sampleSizeBox.SampleSizes.Count();

            var sampleIdx = 0U;
            // First chunk numbers are one-based: a run ends just before the next entry's first
            // chunk, and the last run ends at totalChunks. Example: FirstChunks [1, 3],
            // SamplesPerChunks [4, 2] and totalChunks 5 give 3 - 1 = 2 chunks of 4 samples, then 5
            // - 3 + 1 = 3 chunks of 2, starting at samples 0, 4, 8, 10 and 12.
            for (var chunkIdx = 0; chunkIdx < sampleToChunks.EntryCount; chunkIdx++)
            {
                // How many chunks do we have in this separation in total?
                var chunks = chunkIdx == sampleToChunks.EntryCount - 1
                    ? totalChunks - (long)sampleToChunks.FirstChunks[chunkIdx] + 1
                    : (long)sampleToChunks.FirstChunks[chunkIdx + 1] - (long)sampleToChunks.FirstChunks[chunkIdx];

                // Keeps the running total at or below totalChunks; a zero or negative run adds
                // nothing.
                chunks = Math.Min(chunks, totalChunks - chunkCounts.Count);

                var samplesInChunk = sampleToChunks.SamplesPerChunks[chunkIdx];

                for (var i = 0; i < chunks; i++)
                {
                    chunkCounts.Add((samplesInChunk, GetSampleSizes(sampleSizeBox, sampleIdx, samplesInChunk, sampleSizeCount)));
                    // sampleIdx carries across all entries, so each chunk takes the samples right
                    // after the previous chunk's.
                    sampleIdx += samplesInChunk;
                }
            }

            return chunkCounts;
        }

        private static ulong GetSampleSizes(SampleSizeBox sampleSizeBox, uint startIdx, uint count, int sampleSizeCount)
        {
            if (sampleSizeBox.SampleSize > 0)
            {
                // Example: 4 samples of 1024 bytes give 4096.
                return count * sampleSizeBox.SampleSize;
            }
            else
            {
                // Widening to long keeps the sum from wrapping, and a chunk reaching past the
                // table's end is rejected before any entry is read.
                if ((long)startIdx + count > sampleSizeCount)
                {
                    throw new Mp4ReadException("Sample size entries do not cover the chunk samples.");
                }

                var size = 0UL;

                for (var i = 0; i < count; i++)
                {
                    size += sampleSizeBox.SampleSizes[(int)startIdx + i];
                }

                return size;
            }
        }

        private static Chunk CreateNewChunk(ulong offset, uint index, ulong size, uint samples)
        {
            return new Chunk(offset, samples, index, size);
        }
    }
}
