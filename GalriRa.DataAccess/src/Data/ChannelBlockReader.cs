using Qualefen.Logging;
using Qualefen.IO;
using System;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines a standard implementation class for reading and deserialising <see cref="IChannelBlock"/>s.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="IChannelBlock"/> to read.</typeparam>
    public abstract class ChannelBlockReader<T> : IChannelBlockReader<T> where T : IChannelBlock
    {
        /// <summary>
        /// Gets the <see cref="Qualefen.IO.IBitConverter"/> for converting byte arrays.
        /// </summary>
        protected IBitConverter BitConverter { get; }

        /// <summary>
        /// Gets the <see cref="Qualefen.Logging.ILogger"/> for this <see cref="ChannelBlockReader{T}"/>.
        /// </summary>
        protected ILogger Logger { get; }

        /// <inheritdoc />
        public int BlockSize { get; }

        /// <inheritdoc />
        public abstract T Deserialize(byte[] buffer, int offset);

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelBlockReader{T}"/> class.
        /// </summary>
        /// <param name="blockSize">The size of the <see cref="IChannelBlock"/> in bytes.</param>
        /// <param name="bitConverter">The <see cref="IBitConverter"/> for converting the serialised value at runtime.</param>
        /// <param name="logger">The <see cref="ILogger"/> for registering errors.</param>
        protected ChannelBlockReader(int blockSize, IBitConverter bitConverter, ILogger logger)
        {
            // BlockSize is used as the stride and bounds limit when slicing blocks out of a
            // buffer, so zero or a negative size would make every offset check meaningless.
            if (blockSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(blockSize), "Must be greater than 0.");
            }

            BlockSize = blockSize;
            // Both dependencies are required up front so derived Deserialize overrides can use
            // BitConverter and Logger without null checks.
            BitConverter = bitConverter ?? throw new ArgumentNullException(nameof(bitConverter));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
    }
}
