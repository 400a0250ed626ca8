/*
 * Buffers readings of a fixed-interval channel and writes them as blocks that hold only values;
 * each block records its start time, sample count, byte offset, length and interval. Append checks
 * that each reading lands exactly one interval after the last buffered one. A mismatch flushes the
 * buffer and ends the current block, while a full buffer flushes without ending it. Stop and
 * StopAsync flush what remains before the base class finalizes, and every flush advances the file
 * offset.
 */
namespace GalriRa.DataAccess;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Implementation;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;

/// <summary>
/// Writes a periodic channel: values only, one every <see cref="Interval"/>. A reading that does
/// not follow the previous one by exactly one interval starts a new block; a full buffer is
/// written as a block of its own.
/// </summary>
public class PeriodicChannelWriter<T> : ChannelWriter<T, IChannelReading<T>, IPeriodicFileChannelBlock>, IPeriodicChannelWriter
	where T : struct
{
	/// <summary>
	/// Bytes per sample, taken from the unmanaged size of T, such as 4 for float; each block's data
	/// length is its sample count times this.
	/// </summary>
	private static readonly int s_sampleSize = Marshal.SizeOf<T>();

	private readonly PeriodicFileChannelBlockFactory m_channelBlockFactory;
	private readonly uint m_bufferSize;
	private readonly T[] m_buffer;
	private TimeSpan m_bufferStartTime;
	private long m_dataOffsetInFile;

	public PeriodicChannelWriter(
		string channelTag,
		TimeSpan interval,
		IOuting outing,
		ITieredLocalStorage tieredLocalStorage,
		IStorageAllocator storageAllocator,
		uint bufferSize,
		IBitConverter bitConverter,
		IChannelReadingFactory channelReadingFactory,
		PeriodicFileChannelBlockFactory periodicChannelBlockFactory,
		IPeriodicChannelBlockWriter channelBlockWriter,
		ILogger logger,
		IDocumentAttachmentLocator documentAttachmentLocator)
	: base(
		channelTag,
		outing,
		tieredLocalStorage,
		storageAllocator,
		bitConverter,
		channelReadingFactory,
		channelBlockWriter,
		logger,
		documentAttachmentLocator,
		StorageTier.Persistent)
	{
		m_channelBlockFactory = periodicChannelBlockFactory.ThrowIfNull(nameof(periodicChannelBlockFactory));

		if (interval <= TimeSpan.Zero)
		{
			throw new ArgumentOutOfRangeException(nameof(interval), "Interval must be greater than zero.");
		}

		if (bufferSize == 0)
		{
			throw new ArgumentOutOfRangeException(nameof(bufferSize), "Buffer size must be greater than zero.");
		}

		Interval = interval;
		m_bufferSize = bufferSize;
		m_buffer = new T[bufferSize];
	}

	public TimeSpan Interval { get; }

	public int NumberOfSamplesInBuffer { get; private set; }

	public int NumberOfSamplesInCurrentBlock { get; private set; }

	public override void Append(IChannelReading<T> reading, CancellationToken cancellationToken = default)
	{
		reading.ThrowIfNull(nameof(reading));

		SampleCount++;

		// With a 100 ms interval, a buffer starting at 10.0 s and 3 samples held, the next reading
		// must be at 10.3 s. Any other timestamp, earlier or later, flushes and ends the block.
		if (NumberOfSamplesInBuffer > 0 && reading.Timestamp != m_bufferStartTime + Interval.Multiply(NumberOfSamplesInBuffer))
		{
			QueueBlock(true);
		}

		// An empty buffer takes its start time from the reading, which is also how a new run
		// starts after any flush.
		if (NumberOfSamplesInBuffer == 0)
		{
			m_bufferStartTime = reading.Timestamp;
		}

		m_buffer[NumberOfSamplesInBuffer++] = reading.Value;
		NumberOfSamplesInCurrentBlock++;

		// A full buffer is flushed without ending the block, so NumberOfSamplesInCurrentBlock
		// keeps counting across it.
		if (NumberOfSamplesInBuffer == m_bufferSize)
		{
			QueueBlock(false);
		}
	}

	public override async Task<IEnumerable<string>> StopAsync(CancellationToken cancellationToken = default)
	{
		// Buffered samples are written as a last block before the base class finalizes.
		QueueBlock(true);
		await FinalizeAsync(cancellationToken).ConfigureAwait(false);
		return Attachments;
	}

	public override IEnumerable<string> Stop(CancellationToken cancellationToken = default)
	{
		QueueBlock(true);
		Finalize(cancellationToken, false);
		return Attachments;
	}

	/// <summary>
	/// Writes the buffered samples as one block. With <paramref name="endOfBlock"/> the next
	/// sample starts a new run (a gap or a reset); otherwise the run only continues in a new block
	/// because the buffer was full.
	/// </summary>
	protected void QueueBlock(bool endOfBlock)
	{
		if (NumberOfSamplesInBuffer > 0)
		{
			// Three float samples make 12 bytes, with sample i copied at offset i * 4.
			var data = new byte[NumberOfSamplesInBuffer * s_sampleSize];

			for (int i = 0; i < NumberOfSamplesInBuffer; i++)
			{
				byte[] valueBytes = BitConverter.GetBytes(m_buffer[i]);
				Array.Copy(valueBytes, 0, data, i * s_sampleSize, valueBytes.Length);
			}

			IPeriodicFileChannelBlock block = m_channelBlockFactory(m_bufferStartTime, NumberOfSamplesInBuffer, m_dataOffsetInFile, data.Length, Interval);
			AppendBlocks(new[] { block }, data, 0, data.Length);

			// The file offset advances by this block's bytes, so the next block's data follows it
			// in the file.
			m_dataOffsetInFile += data.Length;
			m_bufferStartTime += Interval.Multiply(NumberOfSamplesInBuffer);
			NumberOfSamplesInBuffer = 0;
		}

		if (endOfBlock)
		{
			NumberOfSamplesInCurrentBlock = 0;
		}
	}
}
