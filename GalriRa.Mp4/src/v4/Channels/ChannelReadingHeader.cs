namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc/>
    public abstract class ChannelReadingHeader : IChannelReadingHeader
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelReadingHeader"/> class.
        /// </summary>
        /// <param name="readingType">Used to initialise <see cref="IChannelReadingHeader.ReadingType"/>.</param>
        protected ChannelReadingHeader(ChannelReadingType readingType)
        {
            // The reading type is fixed by the subclass at construction.
            ReadingType = readingType;
        }

        /// <inheritdoc/>
        public ChannelReadingType ReadingType { get; }

        /// <inheritdoc/>
        public abstract bool IsValid { get; }
    }
}
