/*
 * Adds strict timestamp checks to the periodic channel writer. Readings must arrive exactly one
 * interval apart, starting at zero, with no gaps, repeats or misaligned times.
 * NextExpectedTimestamp records where the next reading must fall.
 */
using System;
using Qualefen.Data;
using Qualefen.IO;
using Qualefen.Logging;
using Qualefen.Extensions;
using System.Threading;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Storage;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data.Writers
{
	public class GalriRaChannelWriter<T> : PeriodicChannelWriter<T>, IGalriRaChannelWriter<T>
		where T : struct
	{
		public GalriRaChannelWriter(
			IChannelProperties channelProperties,
			TimeSpan interval,
			IOuting outing,
			ITieredLocalStorage tieredLocalStorage,
			IStorageAllocator storageAllocator,
			uint bufferSize,
			IBitConverter bitConverter,
			IChannelReadingFactory channelReadingFactory,
			PeriodicFileChannelBlockFactory periodicChannelBlockFactory,
			IPeriodicChannelBlockWriter channelBlocksWriter,
			ILogger logger,
			IDocumentAttachmentLocator documentAttachmentLocator
		)
			: base(channelProperties?.Tag,
				  interval,
				  outing,
				  tieredLocalStorage,
				  storageAllocator,
				  bufferSize,
				  bitConverter,
				  channelReadingFactory,
				  periodicChannelBlockFactory,
				  channelBlocksWriter,
				  logger,
				  documentAttachmentLocator)
		{
			ChannelProperties = channelProperties;

			// Starting at zero means the first accepted reading must have timestamp zero.
			NextExpectedTimestamp = TimeSpan.Zero;
		}

		public IChannelProperties ChannelProperties { get; }

		public TimeSpan NextExpectedTimestamp { get; private set; }

		/// <summary>
		/// Append a <see cref="IChannelReading"/> to <see cref="ChannelWriter{T}"/>'s <see cref="IMemoryStream"/>.
		/// </summary>
		/// <param name="reading">The <see cref="IChannelReading"/> to append.</param>
		public override void Append(IChannelReading<T> reading, CancellationToken cancellationToken = default)
		{
			reading.ThrowIfNull(nameof(reading));

			// With an interval of 100 ms, a reading at 250 ms fails alignment, because 2,500,000
			// ticks % 1,000,000 is not zero. After readings at 0 and 100 ms, 200 ms is expected:
			// 100 ms is rejected as older and 300 ms as newer. A zero interval makes the modulo
			// throw DivideByZeroException.
			var readingTimestamp = reading.Timestamp;

			//First check is it aligned with the Interval.
			if (readingTimestamp.Ticks % Interval.Ticks != 0)
				throw new ArgumentException("Reading's timestamp is not aligned with the expected interval", nameof(reading));

			//Next, let's see if it is aligned with others.
			if (readingTimestamp < NextExpectedTimestamp)
				throw new ArgumentException("Reading's timestamp is older than the next expected timestamp.", nameof(reading));
			// Together with the previous check, only an exact match passes. NextExpectedTimestamp
			// advances only after base.Append returns, so a reading whose append throws can be
			// resent with the same timestamp.
			if (readingTimestamp > NextExpectedTimestamp)
				throw new ArgumentException("Reading's timestamp is newer than the next expected timestamp.", nameof(reading));

			//Now we can 'append'
			base.Append(reading, cancellationToken);

			//And restitch the next expected timestamp.
			NextExpectedTimestamp = readingTimestamp + Interval;
		}
	}
}
