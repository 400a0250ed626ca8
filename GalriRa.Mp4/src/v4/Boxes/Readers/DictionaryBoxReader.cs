/*
 * Reads a dictionary box by seeking the stream to the box's content and, when there is content,
 * passing the stream to the injected channel properties reader up to the box's end. The resulting
 * list is wrapped in a DictionaryBox, and a box with no content yields an empty list without
 * calling the channel reader.
 */
namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using System.Collections.Generic;
    using GalriRa.DataAccess.Mp4;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using GalriRa.Mp4.v4.Channels;
    using Qualefen.IO;

    /// <summary>
    /// Represents an <see cref="DictionaryBox"/> reader.
    /// </summary>
    public class DictionaryBoxReader : IDictionaryBoxReader
    {
        #region Fields

        /// <summary>
        /// Injected parser that reads channel property records from the current stream position up
        /// to the end offset it is given.
        /// </summary>
        private readonly IChannelPropertiesReader m_channelPropertiesReader;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryBoxReader"/> class.
        /// </summary>
        /// <param name="channelPropertiesReader">An instance of <see cref="IChannelPropertiesReader"/>.</param>
        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        public DictionaryBoxReader(IChannelPropertiesReader channelPropertiesReader)
        {
            m_channelPropertiesReader = channelPropertiesReader ?? throw new ArgumentNullException(nameof(channelPropertiesReader));
        }

        #endregion

        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        public DictionaryBox Read(BoxMetadata dictionaryBoxMetadata, IStreamReader streamReader)
        {
            if (dictionaryBoxMetadata == null)
            {
                throw new ArgumentNullException(nameof(dictionaryBoxMetadata));
            }

            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // The seek comes first because the container reader passes one stream to several box
            // readers in turn, so the position left by an earlier read cannot be relied on.
            streamReader.Position = (Int64)dictionaryBoxMetadata.ContentOffset;

            IReadOnlyList<IChannelProperties> channelProperties = new List<IChannelProperties>(0);

            // With ContentSize 0 the channel reader is skipped and the empty list built above is
            // returned, so a box holding only its header still produces a DictionaryBox.
            if (dictionaryBoxMetadata.ContentSize > 0)
            {
                channelProperties = m_channelPropertiesReader.Read(streamReader, (Int64)dictionaryBoxMetadata.End);
            }

            return new DictionaryBox(channelProperties);
        }

        #endregion
    }
}
