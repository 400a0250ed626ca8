/*
 * Reads one 29-byte periodic block header from a buffer and turns it into a block through the
 * injected factory. The field positions match those PeriodicChannelBlockWriter writes. A header
 * whose sample count is not positive is logged and returned as null instead of a block.
 */
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;
using System;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public class PeriodicChannelBlockReader : ChannelBlockReader<IPeriodicFileChannelBlock>, IPeriodicChannelBlockReader
    {
        /// <summary>
        /// Defines the size of this block in bytes.
        /// </summary>
        private const int s_blockSize = 29;

        /// <summary>
        /// Factory for creating <see cref="IPeriodicFileChannelBlock"/>s.
        /// </summary>
        private readonly PeriodicFileChannelBlockFactory m_channelBlockFactory;

        /// <inheritdoc />
        public PeriodicChannelBlockReader(IBitConverter bitConverter, ILogger logger, PeriodicFileChannelBlockFactory channelBlockFactory)
            : base(s_blockSize, bitConverter, logger)
        {
            m_channelBlockFactory = channelBlockFactory ?? throw new ArgumentNullException(nameof(channelBlockFactory));
        }

        /// <inheritdoc />
        public override IPeriodicFileChannelBlock Deserialize(byte[] buffer, int offset)
        {
            if (buffer == null || buffer.Length == 0)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (buffer.Length < BlockSize)
            {
                throw new ArgumentOutOfRangeException(nameof(buffer), $"Must have a length of at least {BlockSize}.");
            }

            // Offsets are whole-block positions within a run of headers. For example, 58 addresses
            // the third header and needs a buffer of at least 87 bytes.
            if (offset % BlockSize != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), $"Must be zero or exactly divisible by {s_blockSize} with no remainder.");
            }

            if (offset > buffer.Length - BlockSize)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), $"Must be at most {buffer.Length - BlockSize}.");
            }

            IPeriodicFileChannelBlock result = null;

            // The layout is the start-time ticks (8 bytes), data-file offset (8), data length (4),
            // sample count (4), sampling-interval ticks (4) and continuity flag (1).
            var timestamp = BitConverter.ToInt64(buffer, offset);
            var channelBlockDataOffset = BitConverter.ToInt64(buffer, offset + 8);
            var channelBlockDataLength = BitConverter.ToInt32(buffer, offset + 16);
            var numberOfSamples = BitConverter.ToInt32(buffer, offset + 20);
            // The interval is stored as 32-bit ticks, so the value read back is at most about
            // 214.7 seconds.
            var samplingInterval = BitConverter.ToInt32(buffer, offset + 24);
            var isContinuous = BitConverter.ToBoolean(buffer, offset + 28);

            // A count of zero or less is not turned into a block; the error is logged and null is
            // returned, so callers must expect null.
            if (numberOfSamples > 0)
            {
                result = m_channelBlockFactory
                    (
                        TimeSpan.FromTicks(timestamp),
                        numberOfSamples,
                        channelBlockDataOffset,
                        channelBlockDataLength,
                        TimeSpan.FromTicks(samplingInterval),
                        isContinuous
                    );
            }
            else
            {
                Logger.Log(LogSeverity.Error, $"Read {nameof(IPeriodicChannelBlock)} with corrupt number of samples: {numberOfSamples}.");
            }

            return result;
        }
    }
}
