/*
 * Reads 32-byte aperiodic block headers out of a byte buffer and builds block objects from them
 * through the injected factory delegate. Deserialize checks the buffer and a block-aligned offset,
 * then decodes five fields in the writer's layout. When the stored sample count is not positive,
 * it logs a warning and returns null instead of a block.
 */
using System;
using Qualefen.IO;
using Qualefen.Logging;

namespace GalriRa.DataAccess.Data
{
    public class AperiodicChannelBlockReader : ChannelBlockReader<IAperiodicFileChannelBlock>, IAperiodicChannelBlockReader
    {
        /// <summary>
        /// Must match the writer's BlockLength of 32, or headers would be read out of alignment.
        /// </summary>
        private const int s_blockSize = 32;
        private readonly AperiodicFileChannelBlockFactory m_channelBlockFactory;
        
        public AperiodicChannelBlockReader(IBitConverter bitConverter, ILogger logger, AperiodicFileChannelBlockFactory channelBlockFactory) : base(s_blockSize, bitConverter, logger)
        {
            m_channelBlockFactory = channelBlockFactory ?? throw new ArgumentNullException(nameof(channelBlockFactory));
        }

        public override IAperiodicFileChannelBlock Deserialize(byte[] buffer, int offset)
        {
            if ((buffer == null) || (buffer.Length == 0))
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (buffer.Length < BlockSize)
            {
                throw new ArgumentOutOfRangeException(nameof(buffer), string.Format("Must have a length of at least {0}.", BlockSize));
            }

            // Offsets must land on block boundaries. With a 128-byte buffer, 64 passes both this
            // check and the next (64 <= 128 - 32 = 96), while 40 fails here.
            if ((offset % BlockSize) != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), string.Format("Must be zero or exactly divisible by {0} with no remainder.", BlockSize));
            }

            if (offset > (buffer.Length - BlockSize))
            {
                throw new ArgumentOutOfRangeException(nameof(offset), string.Format("Must be at most {0}.", buffer.Length - BlockSize));
            }

            IAperiodicFileChannelBlock channelBlock = null;
            
            var startTime = BitConverter.ToInt64(buffer, offset);
            var endTime = BitConverter.ToInt64(buffer, offset + 8);
            var offset2 = BitConverter.ToInt64(buffer, offset + 16);
            var dataLength = BitConverter.ToInt32(buffer, offset + 24);
            var numberOfSamples = BitConverter.ToInt32(buffer, offset + 28);

            // A zero or negative count skips the factory, because ChannelBlock rejects
            // non-positive counts in its constructor. A bad header therefore gives null rather
            // than an exception, and callers must handle null.
            if (numberOfSamples > 0)
            {
                // The factory takes the fields in a different order from the header: the two
                // times, the sample count, then the data offset and length.
                channelBlock = m_channelBlockFactory(TimeSpan.FromTicks(startTime), TimeSpan.FromTicks(endTime), numberOfSamples, offset2, dataLength);
            }
            else
            {
                Logger.Log(LogSeverity.Warning, string.Format("Read {0} with corrupt number of samples: {1}.", nameof(IAperiodicChannelBlock), numberOfSamples));
            }

            return channelBlock;
        }
    }
}
