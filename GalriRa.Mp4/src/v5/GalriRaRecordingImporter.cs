using Autofac.Features.OwnedInstances;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;
using GalriRa.DataAccess.Services;
using GalriRa.Mp4.v5.Data;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Mp4.Outings;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// GalriRa <see cref="Recording"/> recording importer.
    /// </summary>
    public class GalriRaRecordingImporter : IGalriRaRecordingImporter
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="GalriRaRecordingImporter"/> class
        /// for the provided <paramref name="galriRaFileConverter"/>,
        /// <paramref name="outingRepository"/>, <paramref name="streamReaderFactory"/> and
        /// <paramref name="telemetryDataDefinitionFactory"/>.
        /// </summary>
        /// <param name="galriRaFileConverter">GalriRa MP4 file converter.</param>
        /// <param name="outingRepository">Outing repository.</param>
        /// <param name="outingDefaultNameService">Outing default name service.</param>
        /// <param name="streamReaderFactory">Stream reader factory.</param>
        /// <param name="outingUpdater">Outing updater instance.</param>
        /// <param name="telemetryDataDefinitionFactory">Telemetry data definitions factory.</param>
        /// <param name="dataBlockParserFactory">Data block parser factory.</param>
        /// <param name="dataBlockSinkerFactory">Data block sinker factory.</param>
        /// <param name="channelSinkFactory">Channel data sink factory.</param>
        /// <param name="eventSinkFactory">Outing event sink factory.</param>
        /// <param name="channelsDataBlockToOutingUpdaterCacheSinkFactory">
        /// Channels data block to outing updater cache sink factory.
        /// </param>
        /// <param name="outingUpdaterCacheFactory">Outing updater cache factory.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="galriRaFileConverter"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="outingRepository"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="outingDefaultNameService"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="streamReaderFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="outingUpdater"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="telemetryDataDefinitionFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="dataBlockParserFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="dataBlockSinkerFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="channelSinkFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="eventSinkFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="channelsDataBlockToOutingUpdaterCacheSinkFactory"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="outingUpdaterCacheFactory"/> is null.
        /// </exception>
        public GalriRaRecordingImporter(
            IGalriRaFileConverter galriRaFileConverter,
            ILocalRepository<IOuting, Outing> outingRepository,
            IOutingDefaultNameService outingDefaultNameService,
            StreamReaderFactory streamReaderFactory,
            Lazy<IOutingUpdater> outingUpdater,
            TelemetryDataDefinitionFromGalriRaBoxFactory telemetryDataDefinitionFactory,
            DataBlockParserFactory dataBlockParserFactory,
            DataBlockSinkerFactory dataBlockSinkerFactory,
            ChannelDataSinkFactory channelSinkFactory,
            OutingEventSinkFactory eventSinkFactory,
            ChannelsDataBlockToOutingUpdaterCacheSinkFactory channelsDataBlockToOutingUpdaterCacheSinkFactory,
            Func<IOutingUpdaterCache> outingUpdaterCacheFactory)
        {
            // Every dependency is checked here, so a null argument fails at construction rather
            // than partway through an import.
            m_galriRaFileConverter =
                galriRaFileConverter.ThrowIfNull(nameof(galriRaFileConverter));
            m_outingNameService = outingDefaultNameService.ThrowIfNull(nameof(outingDefaultNameService));
            m_outingRepository = outingRepository.ThrowIfNull(nameof(outingRepository));
            m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
            m_outingUpdater = outingUpdater.ThrowIfNull(nameof(outingUpdater));
            m_telemetryDataDefinitionFactory =
                telemetryDataDefinitionFactory.ThrowIfNull(nameof(telemetryDataDefinitionFactory));
            m_dataBlockParserFactory = dataBlockParserFactory.ThrowIfNull(nameof(dataBlockParserFactory));
            m_dataBlockSinkerFactory = dataBlockSinkerFactory.ThrowIfNull(nameof(dataBlockSinkerFactory));
            m_channelSinkFactory = channelSinkFactory.ThrowIfNull(nameof(channelSinkFactory));
            m_eventSinkFactory = eventSinkFactory.ThrowIfNull(nameof(eventSinkFactory));
            m_channelsDataBlockToOutingUpdaterCacheSinkFactory =
                channelsDataBlockToOutingUpdaterCacheSinkFactory.ThrowIfNull(
                    nameof(channelsDataBlockToOutingUpdaterCacheSinkFactory));
            m_outingUpdaterCacheFactory = outingUpdaterCacheFactory.ThrowIfNull(nameof(outingUpdaterCacheFactory));
        }

        /// <inheritdoc />
        public async Task<IOuting> ImportAsync(IGalriRaV5File file,
                                               IProgress<(long processed, long total)>? progress = null,
                                               CancellationToken cancellationToken = default)
        {
            file.ThrowIfNull(nameof(file));

            // The telemetry definition comes first because the converter, the parser and the sinks
            // all depend on it.
            var telemetryDataDefinition = m_telemetryDataDefinitionFactory.Invoke(file.GalriRaBox);
            // The outing is built from the file metadata before any chunk is read, so the sinks
            // created below have an object to fill.
            var outing = m_galriRaFileConverter.Convert(file, telemetryDataDefinition, cancellationToken);
            // A fresh cache is made for each import, so data from one file never reaches the
            // summary update of another.
            var outingUpdaterCache = m_outingUpdaterCacheFactory.Invoke();
            var dataBlockParser = m_dataBlockParserFactory.Invoke(telemetryDataDefinition);
            // Every parsed block goes to all three sinks: channel data, events, and the cache that
            // feeds the later summary update.
            var dataBlockSinker = m_dataBlockSinkerFactory.Invoke(new IDataBlockSink[]
            {
                m_channelSinkFactory.Invoke(outing),
                m_eventSinkFactory.Invoke(outing),
                m_channelsDataBlockToOutingUpdaterCacheSinkFactory.Invoke(outingUpdaterCache),
            });

            var chunks = file.GalriRaTrack.Chunks;
            // Despite the name, this counts steps, not bytes: one per chunk plus one for building
            // the outing. With 10 chunks the total is 11.
            var totalBytesCount = chunks.Count + 1; // plus one is for outing object.
            // Starts at 1 because building the outing counts as the first step already done.
            var processedBytesCount = 1L;

            // The reader is owned and disposed here, while the file stream itself is passed in
            // from the file object.
            using (var owned = m_streamReaderFactory.Invoke(file.Mp4File.FileStream, false))
            {
                var streamReader = owned.Value;

                foreach (var chunk in chunks)
                {
                    // Cancellation is checked once per chunk, and the parser is also given the
                    // token to check inside a chunk.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Chunks are found by absolute offset, so each seek is independent of how far
                    // the previous chunk was read.
                    streamReader.Seek((long)chunk.Offset, SeekOrigin.Begin);

                    foreach (var dataBlock in dataBlockParser.ParseSequence(streamReader,
                                                                            chunk.Size,
                                                                            cancellationToken))
                    {
                        dataBlockSinker.Sink(dataBlock, cancellationToken);
                    }

                    // Reported before the increment, so the last report for 10 chunks is (10, 11)
                    // and never reaches the total.
                    progress?.Report((processedBytesCount, totalBytesCount));
                    processedBytesCount++;
                }
            }

            // Sinks are completed only after every chunk is read, so that buffered data is flushed
            // before the updater uses the cache.
            await dataBlockSinker.CompleteAsync(cancellationToken).ConfigureAwait(false);

            // This must run after CompleteAsync, because the updater reads the cache that the last
            // sink fills.
            m_outingUpdater.Value.Update(outing, 5, outingUpdaterCache);

            // The default name is built from the local creation time, which the converter is
            // expected to have set.
            outing.Name.Value = m_outingNameService.Generate(outing.LocalCreatedTime);
            // note: we are saving the outing when we have already parsed all data and name completed.
            await InsertOutingAsync(outing).ConfigureAwait(false);

            return outing;
        }
        /// <summary>
        /// Inserts the provided <paramref name="outing"/> into the outing repository.
        /// </summary>
        /// <param name="outing">Outing to insert.</param>
        protected virtual ValueTask InsertOutingAsync([ValidatedNotNull] IOuting outing)
        {
            // With replaceIfExists set, importing an outing with an existing id overwrites the
            // stored copy instead of failing.
            m_outingRepository.Upsert(outing);
            // The insert is synchronous, so a finished ValueTask is returned; overrides may do
            // real async work instead.
            return default;
        }

#pragma warning disable IDE0052
        private readonly IGalriRaFileConverter m_galriRaFileConverter;
        private readonly ILocalRepository<IOuting, Outing> m_outingRepository;
        private readonly IOutingDefaultNameService m_outingNameService;
        private readonly StreamReaderFactory m_streamReaderFactory;
        private readonly Lazy<IOutingUpdater> m_outingUpdater;
        private readonly TelemetryDataDefinitionFromGalriRaBoxFactory m_telemetryDataDefinitionFactory;
        private readonly DataBlockParserFactory m_dataBlockParserFactory;
        private readonly DataBlockSinkerFactory m_dataBlockSinkerFactory;
        private readonly ChannelDataSinkFactory m_channelSinkFactory;
        private readonly OutingEventSinkFactory m_eventSinkFactory;
        private readonly ChannelsDataBlockToOutingUpdaterCacheSinkFactory m_channelsDataBlockToOutingUpdaterCacheSinkFactory;
        private readonly Func<IOutingUpdaterCache> m_outingUpdaterCacheFactory;
#pragma warning restore IDE0052
    }
}
