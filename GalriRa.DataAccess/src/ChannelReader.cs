/*
 * Reads one channel of an outing from two local-storage files whose names are resolved once, at
 * construction: a block file of fixed-size descriptors and a data file of sample bytes. Callers
 * first read the periodic or aperiodic block list. They then pass those blocks back to the sample
 * methods, which fetch each block's byte range by its Offset and DataLength and hand the bytes to
 * the matching data reader. The single-sample methods compute a byte position inside one block
 * instead of reading the whole block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Reads one channel of an outing from the block and data attachments the channel writers
    /// leave in local storage.
    /// </summary>
    public class ChannelReader : IChannelReader
    {
        private readonly IOuting m_outing;
        private readonly ITieredLocalStorage m_tieredLocalStorage;
        private readonly IPeriodicChannelBlockReader m_periodicChannelBlockReader;
        private readonly IAperiodicChannelBlockReader m_aperiodicChannelBlockReader;
        private readonly IPeriodicChannelDataReader m_periodicChannelDataReader;
        private readonly IAperiodicChannelDataReader m_aperiodicChannelDataReader;
        private readonly string m_blockFileName;
        private readonly string m_dataFileName;

        public ChannelReader(
            string channelTag,
            IOuting outing,
            ITieredLocalStorage tieredLocalStorage,
            IDocumentAttachmentLocator documentAttachmentLocator,
            IPeriodicChannelBlockReader periodicChannelBlockReader,
            IAperiodicChannelBlockReader aperiodicChannelBlockReader,
            IPeriodicChannelDataReader periodicChannelDataReader,
            IAperiodicChannelDataReader aperiodicChannelDataReader)
        {
            ChannelTag = channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            m_outing = outing.ThrowIfNull(nameof(outing));
            m_tieredLocalStorage = tieredLocalStorage.ThrowIfNull(nameof(tieredLocalStorage));
            // The locator is only needed to resolve the two file names below and is not kept.
            documentAttachmentLocator.ThrowIfNull(nameof(documentAttachmentLocator));
            m_periodicChannelBlockReader = periodicChannelBlockReader.ThrowIfNull(nameof(periodicChannelBlockReader));
            m_aperiodicChannelBlockReader = aperiodicChannelBlockReader.ThrowIfNull(nameof(aperiodicChannelBlockReader));
            m_periodicChannelDataReader = periodicChannelDataReader.ThrowIfNull(nameof(periodicChannelDataReader));
            m_aperiodicChannelDataReader = aperiodicChannelDataReader.ThrowIfNull(nameof(aperiodicChannelDataReader));

            // Both names are derived from the outing id and the channel tag, so they name the same
            // files a channel writer for this outing and tag writes to.
            m_blockFileName = documentAttachmentLocator.GetAttachmentLocalStorageName(outing.Id, outing.GetChannelBlockAttachmentName(channelTag));
            m_dataFileName = documentAttachmentLocator.GetAttachmentLocalStorageName(outing.Id, outing.GetChannelDataAttachmentName(channelTag));
        }

        public Guid OutingId => m_outing.Id;

        public string ChannelTag { get; }

        /// <summary>
        /// Answers from the outing document, not from whether the storage files exist.
        /// </summary>
        public bool HasData => m_outing.ContainsChannelData(ChannelTag);

        public Task<IEnumerable<IPeriodicFileChannelBlock>> ReadPeriodicBlocksAsync(CancellationToken cancellationToken)
            => ReadBlocksAsync(m_periodicChannelBlockReader, cancellationToken);

        public Task<IEnumerable<IAperiodicFileChannelBlock>> ReadAperiodicBlocksAsync(CancellationToken cancellationToken)
            => ReadBlocksAsync(m_aperiodicChannelBlockReader, cancellationToken);

        /// <summary>
        /// Concatenates the samples of every given block in block order, with one storage read per
        /// block; an empty block list gives an empty result.
        /// </summary>
        public async Task<IEnumerable<T>> ReadPeriodicSamplesAsync<T>(IEnumerable<IPeriodicFileChannelBlock> channelBlocks, CancellationToken cancellationToken) where T : struct
        {
            var samples = new List<T>();

            foreach (var channelBlock in channelBlocks.ThrowIfNull(nameof(channelBlocks)))
            {
                var data = await ReadDataAsync(channelBlock.Offset, channelBlock.DataLength, cancellationToken).ConfigureAwait(false);
                samples.AddRange(m_periodicChannelDataReader.Deserialize<T>(data));
            }

            return samples;
        }

        public async Task<T?> ReadSinglePeriodicSampleAsync<T>(IPeriodicFileChannelBlock channelBlock, int sampleIndex, CancellationToken cancellationToken) where T : struct
        {
            channelBlock.ThrowIfNull(nameof(channelBlock));

            // An index outside the block gives null instead of throwing.
            if (sampleIndex < 0 || sampleIndex >= channelBlock.NumberOfSamples)
            {
                return null;
            }

            var size = Marshal.SizeOf<T>();
            // Periodic samples lie back to back: for a 4-byte float, index 10 reads 4 bytes at
            // Offset + 40. The long cast keeps index times size from overflowing int.
            var data = await ReadDataAsync(channelBlock.Offset + (long)sampleIndex * size, size, cancellationToken).ConfigureAwait(false);
            // The buffer holds exactly one sample, so the first deserialized value is the result.
            return m_periodicChannelDataReader.Deserialize<T>(data).First();
        }

        public async Task<IEnumerable<IAperiodicSample<T>>> ReadAperiodicSamplesAsync<T>(IEnumerable<IAperiodicFileChannelBlock> channelBlocks, CancellationToken cancellationToken) where T : struct
        {
            var samples = new List<IAperiodicSample<T>>();

            foreach (var channelBlock in channelBlocks.ThrowIfNull(nameof(channelBlocks)))
            {
                var data = await ReadDataAsync(channelBlock.Offset, channelBlock.DataLength, cancellationToken).ConfigureAwait(false);
                samples.AddRange(m_aperiodicChannelDataReader.Deserialize<T>(data));
            }

            return samples;
        }

        public async Task<IAperiodicSample<T>> ReadSingleAperiodicSampleAsync<T>(IAperiodicFileChannelBlock channelBlock, int sampleIndex, CancellationToken cancellationToken) where T : struct
        {
            channelBlock.ThrowIfNull(nameof(channelBlock));

            // As in the periodic case, an out-of-range index gives null.
            if (sampleIndex < 0 || sampleIndex >= channelBlock.NumberOfSamples)
            {
                return null;
            }

            // Each aperiodic sample is its 8-byte tick count followed by the value.
            var size = sizeof(long) + Marshal.SizeOf<T>();
            // For a double value each record is 8 + 8 = 16 bytes, so index 3 reads 16 bytes at
            // Offset + 48.
            var data = await ReadDataAsync(channelBlock.Offset + (long)sampleIndex * size, size, cancellationToken).ConfigureAwait(false);
            return m_aperiodicChannelDataReader.Deserialize<T>(data).First();
        }

        public void Dispose()
        {
            // Every read opens and closes its own file, so nothing is held here.
        }

        /// <summary>
        /// Shared by both block kinds; the block reader supplies the fixed block size and the
        /// decoding.
        /// </summary>
        private async Task<IEnumerable<TBlock>> ReadBlocksAsync<TBlock>(IChannelBlockReader<TBlock> blockReader, CancellationToken cancellationToken)
            where TBlock : IChannelBlock
        {
            var blocks = new List<TBlock>();

            // A channel with no block file yet reads as an empty block list rather than an error.
            if (!m_tieredLocalStorage.Exists(m_blockFileName).exists)
            {
                return blocks;
            }

            // The whole block file is read into memory; a null result makes the loop condition
            // yield no blocks.
            var buffer = (await m_tieredLocalStorage.ReadAllAsync(m_blockFileName, cancellationToken).ConfigureAwait(false)).result;

            // A trailing partial block (an interrupted write) is left out; corrupt blocks read as null.
            for (int offset = 0; buffer != null && offset + blockReader.BlockSize <= buffer.Length; offset += blockReader.BlockSize)
            {
                // With 32-byte blocks and a 100-byte file, blocks are read at offsets 0, 32 and
                // 64; at 96 the next block would end at 128, so the last 4 bytes are skipped.
                var block = blockReader.Deserialize(buffer, offset);

                if (block != null)
                {
                    blocks.Add(block);
                }
            }

            return blocks;
        }

        private async Task<byte[]> ReadDataAsync(long offset, int length, CancellationToken cancellationToken)
        {
            // The second element of the storage result is discarded; the bytes are returned as the
            // storage gives them.
            var (data, _) = await m_tieredLocalStorage.ReadAsync(m_dataFileName, offset, length, cancellationToken).ConfigureAwait(false);
            return data;
        }
    }
}
