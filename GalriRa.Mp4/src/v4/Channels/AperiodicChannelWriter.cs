using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;
using System;
using System.Threading;

namespace GalriRa.Mp4.v4.Channels
{
    /// <summary>
    /// An aperiodic channel writer for a MP4 channel.
    /// </summary>
    public class AperiodicChannelWriter : AperiodicChannelWriter<int>, IChannelWriter
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="AperiodicChannelWriter"/> class.
        /// </summary>
        /// <param name="channelId">Unique channel ID.</param>
        /// <param name="channelName">User-defined name of the channel.</param>
        /// <param name="defaultValue">The value to use as the default when no other values are available.</param>
        /// <param name="channelTag">User-defined tag name of the channel.</param>
        /// <param name="outing">Outing object that contains the writer.</param>
        /// <param name="tieredLocalStorage">Tiered local storage.</param>
        /// <param name="storageAllocator">Storage allocator.</param>
        /// <param name="bufferSize">Size of the buffer in bytes.</param>
        /// <param name="bitConverter">BitConverter object.</param>
        /// <param name="channelReadingFactory">Factory for channel reading objects.</param>
        /// <param name="channelBlockFactory">Factory for channel block objects.</param>
        /// <param name="channelBlocksWriter">Factory for channel block writer objects.</param>
        /// <param name="logger">A logger.</param>
        /// <param name="documentAttachmentLocator">Used to locate and manage document attachments.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="channelName"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="channelName"/> is empty or whitespace.
        /// </exception>
        public AperiodicChannelWriter(
            uint channelId,
            string channelName,
            int defaultValue,
            string channelTag,
            IOuting outing,
            ITieredLocalStorage tieredLocalStorage,
            IStorageAllocator storageAllocator,
            uint bufferSize,
            IBitConverter bitConverter,
            GalriRa.DataAccess.IChannelReadingFactory channelReadingFactory,
            AperiodicFileChannelBlockFactory channelBlockFactory,
            IAperiodicChannelBlockWriter channelBlocksWriter,
            ILogger logger,
            IDocumentAttachmentLocator documentAttachmentLocator)
            : base(
                  channelTag,
                  outing,
                  tieredLocalStorage,
                  storageAllocator,
                  bufferSize,
                  bitConverter,
                  channelReadingFactory,
                  channelBlockFactory,
                  channelBlocksWriter,
                  logger,
                  documentAttachmentLocator)
        {
            // ChannelId and Name are not passed to the base class and exist only on this writer.
            ChannelId = channelId;
            Name = channelName.ThrowIfNullOrWhiteSpace(nameof(channelName));
            // Until the first Append, LastValue holds the caller's default value.
            LastValue = defaultValue;
        }

        /// <inheritdoc/>
        public uint ChannelId { get; }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public int LastValue { get; private set; }

        /// <inheritdoc/>
        public TimeSpan NextExpectedTimestamp { get; }

        /// <inheritdoc/>
        public void ModifyState(TimeSpan nextExpectedTimestamp, int lastValue)
        {
            // The expected timestamp is ignored: NextExpectedTimestamp is never set and stays
            // TimeSpan.Zero.
            LastValue = lastValue;
        }

        /// <inheritdoc/>
        public void ModifyState(TimeSpan nextExpectedTimestamp)
        {
        }

        /// <inheritdoc/>
        public override void Append(IChannelReading<int> reading, CancellationToken cancellationToken = default)
        {
            reading.ThrowIfNull(nameof(reading));

            // LastValue is updated only after the base append returns, so a reading whose append
            // throws does not change it.
            base.Append(reading, cancellationToken);
            LastValue = reading.Value;
        }
    }
}
