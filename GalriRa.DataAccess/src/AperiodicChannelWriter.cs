namespace GalriRa.DataAccess;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;

public class AperiodicChannelWriter<T> : ChannelWriter<T, IChannelReading<T>, IAperiodicFileChannelBlock>
	where T : struct
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AperiodicChannelWriter{T}" /> class.
	/// </summary>
	/// <param name="channelTag">Channel tag.</param>
	/// <param name="outing">Outing.</param>
	/// <param name="tieredLocalStorage">Tiered local storage.</param>
	/// <param name="storageAllocator">Storage allocator.</param>
	/// <param name="bufferSize">In-memory buffer size.</param>
	/// <param name="bitConverter">Bit converter.</param>
	/// <param name="channelReadingFactory">Channel reading factory.</param>
	/// <param name="channelBlockFactory">Channel block factory.</param>
	/// <param name="channelBlockWriter">Channel block writer.</param>
	/// <param name="logger">Logger.</param>
	/// <param name="documentAttachmentLocator">Document attachment locator.</param>
	/// <exception cref="ArgumentNullException">A provided dependency was null.</exception>
	/// <exception cref="ArgumentOutOfRangeException">The buffer size was zero.</exception>
	public AperiodicChannelWriter(
		string channelTag,
		IOuting outing,
		ITieredLocalStorage tieredLocalStorage,
		IStorageAllocator storageAllocator,
		uint bufferSize,
		IBitConverter bitConverter,
		IChannelReadingFactory channelReadingFactory,
		AperiodicFileChannelBlockFactory channelBlockFactory,
		IAperiodicChannelBlockWriter channelBlockWriter,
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
		m_channelBlockFactory = channelBlockFactory.ThrowIfNull(nameof(channelBlockFactory));

		// Zero is rejected because a zero-length buffer could never hold a reading.
		if (bufferSize == 0)
		{
			throw new ArgumentOutOfRangeException(
				nameof(bufferSize),
				"Buffer size must be greater than zero.");
		}

		m_bufferSize = bufferSize;
		m_buffer = new IChannelReading<T>[bufferSize];
	}

	/// <inheritdoc/>
	public override void Append(
		IChannelReading<T> reading,
		CancellationToken cancellationToken = default)
	{
		reading.ThrowIfNull(nameof(reading));

		// Every reading is counted here, including those dropped or overwritten below. This total
		// is the denominator in the warnings logged on stop.
		SampleCount++;

		// Anything older than the last accepted timestamp is dropped without touching the buffer.
		// Stored timestamps therefore only ever increase within and across blocks.
		if (reading.Timestamp < m_lastSampleTimestamp)
		{
			m_samplePredatesLastTimestampErrorCount++;
			return;
		}

		// The last timestamp survives a flush while the buffer count drops to zero. A repeat of
		// the final timestamp of a block already written therefore lands in the else branch and is
		// discarded, because that block cannot be changed.
		if (reading.Timestamp == m_lastSampleTimestamp)
		{
			if (m_numberOfSamplesInBuffer > 0)
			{
				m_sameBlockSameTimestampErrorCount++;

				// overwrite the latest value in the case of aperiodic,
				// out-of-order samples (sensor MSB value arriving first
				// with LSB arriving later, for example)
				m_buffer[m_numberOfSamplesInBuffer - 1] = reading;
				return;
			}
			else
			{
				// ignore new values; it belongs in previous block
				m_differentBlockSameTimestampErrorCount++;
				return;
			}
		}

		m_buffer[m_numberOfSamplesInBuffer] = reading;
		m_numberOfSamplesInBuffer++;
		m_lastSampleTimestamp = reading.Timestamp;

		// The buffer is flushed as soon as it is full, so the index written above never exceeds
		// bufferSize - 1.
		if (m_numberOfSamplesInBuffer == m_bufferSize)
		{
			Flush();
		}
	}

	/// <inheritdoc/>
    public override async Task<IEnumerable<string>> StopAsync(
		CancellationToken cancellationToken = default)
    {
		// Flush reads m_buffer[0] and the last slot to bound the block, so it must not run on an
		// empty buffer.
		if (m_numberOfSamplesInBuffer > 0)
		{
	        Flush();
		}

        // The partial last block has to be flushed before finalizing, otherwise its readings would
        // not be part of the stored data.
        await FinalizeAsync(cancellationToken).ConfigureAwait(false);
        return CompleteStop();
    }

	/// <inheritdoc/>
    public override IEnumerable<string> Stop(
		CancellationToken cancellationToken = default)
    {
		if (m_numberOfSamplesInBuffer > 0)
		{
			Flush();
		}

        // Same order as StopAsync: flush remaining readings, then finalize.
        Finalize(cancellationToken, false);
        return CompleteStop();
    }

    private IEnumerable<string> CompleteStop()
    {
        if (m_sameBlockSameTimestampErrorCount > 0)
        {
            Logger.Log(
                LogSeverity.Warning,
                $"[{ChannelTag}] sameBlockSameTimestamp ErrorCount: {m_sameBlockSameTimestampErrorCount}/{SampleCount}.",
                nameof(CompleteStop));
        }

        if (m_differentBlockSameTimestampErrorCount > 0)
        {
            Logger.Log(
                LogSeverity.Warning,
                $"[{ChannelTag}] differentBlockSameTimestamp ErrorCount: {m_differentBlockSameTimestampErrorCount}/{SampleCount}.",
                nameof(CompleteStop));
        }

        if (m_samplePredatesLastTimestampErrorCount > 0)
        {
            Logger.Log(
                LogSeverity.Warning,
                $"[{ChannelTag}] precedingTimestamp ErrorCount: {m_samplePredatesLastTimestampErrorCount}/{SampleCount}.",
                nameof(CompleteStop));
        }

        // reset errors
        m_differentBlockSameTimestampErrorCount = 0;
        m_samplePredatesLastTimestampErrorCount = 0;
        m_sameBlockSameTimestampErrorCount = 0;

        // return attachment stream for further persisting (tiering) action
        return Attachments;
    }

    /// <summary>
    /// Each reading becomes one record: an 8-byte tick count followed by the value bytes. For a
    /// double (8 bytes), 3 readings take 48 bytes, and the second value starts at 16 + 8 = 24.
    /// </summary>
    private void Flush()
    {
		// create byte buffer based on block size
		byte[] buffer =
			new byte[m_numberOfSamplesInBuffer * (sizeof(long) + s_sampleSize)];

		// convert samples in buffer to bytes
		for (int i = 0; i < m_numberOfSamplesInBuffer; i++)
		{
			IChannelReading<T> reading = m_buffer[i];
			byte[] timestampBytes = BitConverter.GetBytes(reading.Timestamp.Ticks);
			byte[] valueBytes = BitConverter.GetBytes(reading.Value);

			Array.Copy(
				timestampBytes,
				0,
				buffer,
				(i * (sizeof(long) + s_sampleSize)) + 0,
				timestampBytes.Length);
			Array.Copy(
				valueBytes,
				0,
				buffer,
				(i * (sizeof(long) + s_sampleSize)) + sizeof(long),
				valueBytes.Length);
		}

		// create channel block descriptor
		IAperiodicFileChannelBlock newBlock = m_channelBlockFactory
			.Invoke(
				m_buffer[0].Timestamp,
				m_buffer[m_numberOfSamplesInBuffer - 1].Timestamp,
				m_numberOfSamplesInBuffer,
				m_dataOffsetInFile,
				buffer.Length);

		// append new block to stream
		AppendBlocks(new IAperiodicFileChannelBlock[] { newBlock }, buffer, 0, buffer.Length);

		// offset data count with size of new blocks
		m_dataOffsetInFile += buffer.Length;

        m_numberOfSamplesInBuffer = 0;
    }

	private readonly AperiodicFileChannelBlockFactory m_channelBlockFactory;
	private readonly uint m_bufferSize;
	private readonly IChannelReading<T>[] m_buffer;

	private int m_numberOfSamplesInBuffer;
	/// <summary>
	/// Starting at MinValue means the first reading is always stored unless its own timestamp is
	/// MinValue. In that case it counts as a different-block duplicate, because the buffer is still
	/// empty.
	/// </summary>
	private TimeSpan m_lastSampleTimestamp = TimeSpan.MinValue;
	private long m_dataOffsetInFile;
	private ulong m_differentBlockSameTimestampErrorCount;
	private ulong m_samplePredatesLastTimestampErrorCount;
	private ulong m_sameBlockSameTimestampErrorCount;

	/// <summary>
	/// The record size uses the marshalled size of T, so the value bytes written per reading are
	/// expected to match it.
	/// </summary>
	private static readonly int s_sampleSize = Marshal.SizeOf<T>();
}
