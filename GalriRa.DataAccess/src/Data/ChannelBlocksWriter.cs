using System;
using System.Collections.Generic;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for serializing all types of channel block supported by the persistent store.
    /// </summary>
    public class ChannelBlocksWriter : IChannelBlocksWriter
    {
        private readonly IPeriodicChannelBlockWriter m_periodicWriter;
        private readonly IAperiodicChannelBlockWriter m_aperiodicWriter;

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelBlocksWriter"/> class.
        /// </summary>
        /// <param name="periodicWriter">The mechanism for serializing mechanism for serialising <see cref="IPeriodicFileChannelBlock"/>s.</param>
        /// <param name="aperiodicWriter">The mechanism for serializing mechanism for serialising <see cref="IAperiodicFileChannelBlock"/>s.</param>
        public ChannelBlocksWriter(IPeriodicChannelBlockWriter periodicWriter, IAperiodicChannelBlockWriter aperiodicWriter)
        {
            m_periodicWriter = periodicWriter ?? throw new ArgumentNullException(nameof(periodicWriter));
            m_aperiodicWriter = aperiodicWriter ?? throw new ArgumentNullException(nameof(aperiodicWriter));
        }

        /// <inheritdoc />
        public byte[] Serialize(IEnumerable<IChannelBlock> blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            // Blocks are written back to back in enumeration order with no separators or type
            // markers, so the reader must already know each block's kind and size to split the
            // result.
            var concatenator = new List<byte>();

            foreach(var block in blocks)
            {
                // The periodic check runs first, so a block that implements both interfaces is
                // always written with the periodic writer.
                if (block is IPeriodicFileChannelBlock periodicBlock)
                {
                    concatenator.AddRange(m_periodicWriter.Serialize(periodicBlock));
                }
                else if (block is IAperiodicFileChannelBlock aperiodicBlock)
                {
                    concatenator.AddRange(m_aperiodicWriter.Serialize(aperiodicBlock));
                }
                else
                {
                    // Any other block type aborts the whole call, so no partial byte array is
                    // returned for a mixed sequence.
                    throw new NotSupportedException($"{block.GetType()} does not have a corresponding writer implemented.");
                }
            }

            return concatenator.ToArray();
        }
    }
}
