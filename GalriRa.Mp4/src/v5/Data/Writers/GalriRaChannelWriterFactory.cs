/*
 * Creates typed GalriRa channel writers. Storage, allocation, bit conversion, reading creation,
 * block building and writing, logging and attachment lookup services are given once at
 * construction, and the constructor rejects any null. Each writer receives these shared instances
 * together with the channel properties, interval, outing and buffer size of the call.
 */
using System;
using Qualefen.Data;
using Qualefen.IO;
using Qualefen.Logging;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Storage;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Data.Writers
{
	public class GalriRaChannelWriterFactory : IGalriRaChannelWriterFactory
	{
		private readonly ITieredLocalStorage m_tieredLocalStorage;
		private readonly IStorageAllocator m_storageAllocator;
		private readonly IBitConverter m_bitConverter;
		private readonly IChannelReadingFactory m_channelReadingFactory;
		private readonly PeriodicFileChannelBlockFactory m_periodicChannelBlockFactory;
		private readonly IPeriodicChannelBlockWriter m_channelBlockWriter;
		private readonly ILogger m_logger;
		private readonly IDocumentAttachmentLocator m_documentAttachmentLocator;

		public GalriRaChannelWriterFactory(
			ITieredLocalStorage tieredLocalStorage,
			IStorageAllocator storageAllocator,
			IBitConverter bitConverter,
			IChannelReadingFactory channelReadingFactory,
			PeriodicFileChannelBlockFactory periodicChannelBlockFactory,
			IPeriodicChannelBlockWriter channelBlockWriter,
			ILogger logger,
			IDocumentAttachmentLocator documentAttachmentLocator)
		{
			m_tieredLocalStorage = tieredLocalStorage.ThrowIfNull(nameof(tieredLocalStorage));
			m_storageAllocator = storageAllocator.ThrowIfNull(nameof(storageAllocator));
			m_bitConverter = bitConverter.ThrowIfNull(nameof(bitConverter));
			m_channelReadingFactory = channelReadingFactory.ThrowIfNull(nameof(channelReadingFactory));
			m_periodicChannelBlockFactory = periodicChannelBlockFactory.ThrowIfNull(nameof(periodicChannelBlockFactory));
			m_channelBlockWriter = channelBlockWriter.ThrowIfNull(nameof(channelBlockWriter));
			m_logger = logger.ThrowIfNull(nameof(logger));
			m_documentAttachmentLocator = documentAttachmentLocator.ThrowIfNull(nameof(documentAttachmentLocator));
		}

		/// <summary>
		/// Each call builds a new writer and keeps no reference to it, so calling twice for one
		/// channel yields two independent writers. Reuse per channel is handled by
		/// GalriRaChannelWriterRepository. None of the arguments are checked here.
		/// </summary>
		public IGalriRaChannelWriter<T> Create<T>(
			IChannelProperties channelProperties,
			TimeSpan interval,
			IOuting outing,
			uint bufferSize)
			where T : struct
		{
			return new GalriRaChannelWriter<T>(
				channelProperties,
				interval,
				outing,
				m_tieredLocalStorage,
				m_storageAllocator,
				bufferSize,
				m_bitConverter,
				m_channelReadingFactory,
				m_periodicChannelBlockFactory,
				m_channelBlockWriter,
				m_logger,
				m_documentAttachmentLocator);
		}
	}
}
