/*
 * Supplies the plain v4 way of building readings for the shared chunk-reading loop in the base
 * class. The base reader decodes headers, tracks the running channel id and timestamp, and calls
 * CreateRelative or CreateAbsolute only for channels that have a writer. This class passes each of
 * those calls straight to the injected reading factory.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.Mp4.Outings;
using Qualefen.Caching;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Threading;

namespace GalriRa.Mp4.v4.Channels
{
    public class ChannelReadingsReader : ChannelReadingsReaderBase<IChannelReading>,
        IChannelReadingsReader
    {
        /// <summary>
        /// Builds every reading this reader returns. It is set once in the constructor and is
        /// non-null after that.
        /// </summary>
        private readonly IChannelReadingFactory m_channelReadingFactory;

        public ChannelReadingsReader(
            IEnumerable<IChannelWriter> channelWriters,
            IChannelReadingFactory channelReadingFactory,
            IChannelReadingHeaderReader headerReader,
            IOutingUpdaterCache outingUpdaterCache,
            ITaskRunner taskRunner,
            Func<IEternalCache<int, TimeSpan>> channelLastTimestampsFactory)
            : base(
                  channelWriters,
                  headerReader,
                  outingUpdaterCache,
                  taskRunner,
                  channelLastTimestampsFactory)
        {
            m_channelReadingFactory = channelReadingFactory
                .ThrowIfNull(nameof(channelReadingFactory));
        }

        /// <summary>
        /// The base ReadReading has already added the header's value offset to the writer's
        /// LastValue, so value arrives absolute. lastTimestamp is the stream's running timestamp,
        /// which the factory needs to resolve the delta-encoded time that follows in the stream.
        /// </summary>
        protected override IChannelReading CreateRelative(
            IChannelWriter channelWriter,
            int value,
            TimeSpan lastTimestamp,
            IStreamReader reader)
        {
            channelWriter.ThrowIfNull(nameof(channelWriter));
            reader.ThrowIfNull(nameof(reader));

            return m_channelReadingFactory.CreateRelative(channelWriter, value, lastTimestamp, reader);
        }

        protected override IChannelReading CreateAbsolute(
            IChannelWriter channelWriter,
            IAbsoluteChannelReadingHeader absoluteHeader,
            TimeSpan lastTimestamp,
            IStreamReader reader)
        {
            channelWriter.ThrowIfNull(nameof(channelWriter));
            absoluteHeader.ThrowIfNull(nameof(absoluteHeader));
            reader.ThrowIfNull(nameof(reader));

            return m_channelReadingFactory.CreateAbsolute(channelWriter, absoluteHeader, reader);
        }
    }
}
