using System;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public abstract class FileChannelBlock : ChannelBlock, IFileChannelBlock
    {
        /// <inheritdoc />
        public long Offset { get; }

        /// <inheritdoc />
        public int DataLength { get; }

        /// <summary>
        /// Initialises a new instance of the <see cref="FileChannelBlock"/> class.
        /// </summary>
        /// <param name="startTime">The <see cref="TimeSpan"/> at which the <see cref="FileChannelBlock"/> starts.</param>
        /// <param name="numberOfSamples">The number of samples contained within the <see cref="FileChannelBlock"/>.</param>
        /// <param name="offset">The byte offset from the start of the data file at which the <see cref="FileChannelBlock"/> starts.</param>
        /// <param name="dataLength">The length of this <see cref="FileChannelBlock"/> in bytes.</param>
        protected FileChannelBlock(TimeSpan startTime, int numberOfSamples, long offset, int dataLength)
            : base(startTime, numberOfSamples)
        {
            // Offset is a byte position in the data file, so zero is the first valid position.
            if (offset < 0L)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), "Must be at least zero.");
            }

            // A zero-length block is rejected, so DataLength is always at least 1 byte.
            if (dataLength <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(dataLength), "Must be zero or greater.");
            }

            Offset = offset;
            DataLength = dataLength;
        }
    }
}
