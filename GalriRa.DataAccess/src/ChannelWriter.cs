namespace GalriRa.DataAccess;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Exceptions;
using GalriRa.DataAccess.Storage;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;

/// <summary>
/// Base of the channel writers. The block descriptors go to the outing's channel block
/// attachment and the sample bytes to its channel data attachment, both in local storage; a
/// block's Offset and DataLength locate its bytes in the data attachment.
/// </summary>
public abstract class ChannelWriter<T, TReading, TBlock> : IChannelWriter<T>
	where T : struct
	where TReading : IChannelReading<T>
	where TBlock : IFileChannelBlock
{
	private readonly ITieredLocalStorage m_tieredLocalStorage;
	private readonly IStorageAllocator m_storageAllocator;
	private readonly IChannelBlockWriter<TBlock> m_channelBlockWriter;
	private readonly StorageTier m_storageTier;
	private readonly string m_blockAttachment;
	private readonly string m_dataAttachment;
	private readonly string m_blockFileName;
	private readonly string m_dataFileName;
	private readonly List<string> m_attachments = new();
	private IFileWriter m_blockWriter;
	private IFileWriter m_dataWriter;
	private bool m_isDisposed;

	protected ChannelWriter(
		string channelTag,
		IOuting outing,
		ITieredLocalStorage tieredLocalStorage,
		IStorageAllocator storageAllocator,
		IBitConverter bitConverter,
		IChannelReadingFactory channelReadingFactory,
		IChannelBlockWriter<TBlock> channelBlockWriter,
		ILogger logger,
		IDocumentAttachmentLocator documentAttachmentLocator,
		StorageTier storageTier)
	{
		ChannelTag = channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
		outing.ThrowIfNull(nameof(outing));
		documentAttachmentLocator.ThrowIfNull(nameof(documentAttachmentLocator));
		m_tieredLocalStorage = tieredLocalStorage.ThrowIfNull(nameof(tieredLocalStorage));
		m_storageAllocator = storageAllocator.ThrowIfNull(nameof(storageAllocator));
		BitConverter = bitConverter.ThrowIfNull(nameof(bitConverter));
		ChannelReadingFactory = channelReadingFactory.ThrowIfNull(nameof(channelReadingFactory));
		m_channelBlockWriter = channelBlockWriter.ThrowIfNull(nameof(channelBlockWriter));
		Logger = logger.ThrowIfNull(nameof(logger));
		m_storageTier = storageTier;

		m_blockAttachment = outing.GetChannelBlockAttachmentName(channelTag);
		m_dataAttachment = outing.GetChannelDataAttachmentName(channelTag);
		m_blockFileName = documentAttachmentLocator.GetAttachmentLocalStorageName(outing.Id, m_blockAttachment);
		m_dataFileName = documentAttachmentLocator.GetAttachmentLocalStorageName(outing.Id, m_dataAttachment);
	}

	public string ChannelTag { get; }

	public ulong SampleCount { get; protected set; }

	/// <summary>
	/// The attachment names written so far: none until the first block, then the block and the
	/// data attachment.
	/// </summary>
	public IEnumerable<string> Attachments => m_attachments;

	protected IBitConverter BitConverter { get; }

	protected IChannelReadingFactory ChannelReadingFactory { get; }

	protected ILogger Logger { get; }

	public abstract void Append(IChannelReading<T> reading, CancellationToken cancellationToken = default);

	public abstract Task<IEnumerable<string>> StopAsync(CancellationToken cancellationToken = default);

	public abstract IEnumerable<string> Stop(CancellationToken cancellationToken = default);

	/// <summary>
	/// Appends <paramref name="blocks"/> to the block attachment and <paramref name="count"/> bytes
	/// of <paramref name="data"/> to the data attachment.
	/// </summary>
	protected void AppendBlocks(IReadOnlyList<TBlock> blocks, byte[] data, int offset, int count)
	{
		blocks.ThrowIfNull(nameof(blocks));
		data.ThrowIfNull(nameof(data));

		byte[] blockBytes = m_channelBlockWriter.Serialize(blocks);

		if (!m_storageAllocator.TryAllocate(blockBytes.Length + count, m_storageTier))
		{
			throw new StorageReservationException($"[{ChannelTag}] could not allocate {blockBytes.Length + count} bytes.");
		}

		if (m_dataWriter == null)
		{
			m_dataWriter = m_tieredLocalStorage.OpenWrite(m_dataFileName, false, m_storageTier).fileWriter;
			m_blockWriter = m_tieredLocalStorage.OpenWrite(m_blockFileName, false, m_storageTier).fileWriter;
			m_attachments.Add(m_blockAttachment);
			m_attachments.Add(m_dataAttachment);
		}

		// Data first, so a block never describes bytes that are not written yet.
		m_dataWriter.Write(data, offset, count);
		m_blockWriter.Write(blockBytes, 0, blockBytes.Length);
	}

	/// <summary>
	/// Flushes and closes the attachments.
	/// </summary>
	protected async Task FinalizeAsync(CancellationToken cancellationToken)
	{
		if (m_dataWriter != null)
		{
			await m_dataWriter.FlushAsync(cancellationToken).ConfigureAwait(false);
			await m_blockWriter.FlushAsync(cancellationToken).ConfigureAwait(false);
		}

		CloseWriters();
	}

	/// <summary>
	/// Flushes (to disk when <paramref name="flushToDisk"/>) and closes the attachments.
	/// </summary>
	protected void Finalize(CancellationToken cancellationToken, bool flushToDisk)
	{
		cancellationToken.ThrowIfCancellationRequested();

		m_dataWriter?.Flush(flushToDisk);
		m_blockWriter?.Flush(flushToDisk);
		CloseWriters();
	}

	private void CloseWriters()
	{
		m_dataWriter?.Dispose();
		m_blockWriter?.Dispose();
		m_dataWriter = null;
		m_blockWriter = null;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing && !m_isDisposed)
		{
			m_isDisposed = true;
			CloseWriters();
		}
	}
}
