/*
 * Reads one box at the current position: its header, its start offset and, for containers, its
 * child boxes. Children are read recursively, either through the collection reader or through a
 * container reader registered for that code. A content skipper registered for the code first moves
 * past the box's own fields so that child parsing starts at the right byte. After a successful
 * read, the stream is seeked to the box's end, so the caller can read the next sibling straight
 * away.
 */
using Qualefen.Extensions;
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Headers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public class BoxMetadataReader : IBoxMetadataReader
	{
		private readonly IBoxHeaderReader m_boxHeaderReader;
		private readonly IBoxMetadataCollectionReader m_boxCollectionReader;
		private readonly IContainerBoxFourCCRepository m_containerBoxFourCCRepository;
		/// <summary>
		/// Skippers keyed by four-character code. They run before any child parsing and move the
		/// stream past fields that precede the children.
		/// </summary>
		private readonly Dictionary<string, IBoxContentSkipper> m_boxContentSkippers =
			new Dictionary<string, IBoxContentSkipper>();
		/// <summary>
		/// Container readers keyed by code, for boxes whose children are not a plain run of sibling
		/// boxes.
		/// </summary>
		private readonly Dictionary<string, IContainerBoxMetadataReader> m_containerBoxMetadataReaders =
			new Dictionary<string, IContainerBoxMetadataReader>();

		public BoxMetadataReader(
			IBoxHeaderReader boxHeaderReader,
			IMetadataBoxSkipper metadataBoxSkipper,
			IBoxMetadataCollectionReader boxCollectionReader,
			IContainerBoxFourCCRepository containerBoxFourCCRepository,
			ISampleEntryMetadataReader sampleEntryMetadataReader)
		{
			m_boxHeaderReader = boxHeaderReader.ThrowIfNull(nameof(boxHeaderReader));
			m_boxCollectionReader = boxCollectionReader.ThrowIfNull(nameof(boxCollectionReader));
			m_containerBoxFourCCRepository = containerBoxFourCCRepository.ThrowIfNull(nameof(containerBoxFourCCRepository));
			// The 'meta' skipper and the 'stsd' reader are built in. Register can replace them,
			// because it overwrites any existing entry for the same code.
			m_boxContentSkippers[FourCCs.Metadata] = metadataBoxSkipper.ThrowIfNull(nameof(metadataBoxSkipper));
			m_containerBoxMetadataReaders[FourCCs.SampleDescription] = sampleEntryMetadataReader.ThrowIfNull(nameof(sampleEntryMetadataReader));
		}

		public BoxMetadata Read(
			IStreamReader streamReader,
			CancellationToken cancellationToken = default)
		{
			streamReader.ThrowIfNull(nameof(streamReader));

			var position = streamReader.Position;

			var boxHeader = m_boxHeaderReader.Read(streamReader);

			// A size smaller than the header would put jump inside the header. For example, a
			// BoxSize of 4 with an 8-byte header fails here.
			if (boxHeader.BoxSize < boxHeader.Size)
			{
				throw new Mp4ReadException("The box size is smaller than its header.");
			}

			// jump is the absolute end of this box. For example, a box starting at 100 with
			// BoxSize 32 ends at 132, which is where the next sibling starts.
			var jump = position + (long)boxHeader.BoxSize;
			if (m_boxContentSkippers.TryGetValue(boxHeader.FourCC, out var boxContentSkipper))
			{
				boxContentSkipper.SkipNonChildContent(streamReader, jump);
			}

			IBoxMetadataCollection metadataCollection = null;
			// For a code that is both in the repository and registered as a container reader, the
			// repository wins. A box matching neither keeps a null collection.
			if (m_containerBoxFourCCRepository.Contains(boxHeader.FourCC))
			{
				metadataCollection = m_boxCollectionReader.Read(
					this,
					streamReader,
					jump);
			}
			else if (m_containerBoxMetadataReaders.TryGetValue(boxHeader.FourCC, out var containerBoxMetadataReader))
			{
				// Only registered container readers receive the cancellation token; the collection
				// reader call above takes none.
				metadataCollection = containerBoxMetadataReader.Read(this, streamReader, cancellationToken);
			}

			var boxMetadata = new BoxMetadata(
				(ulong)position,
				boxHeader,
				metadataCollection);

			// Children or skipped fields may leave the stream anywhere within the box, so seeking
			// to jump restores the invariant that the stream sits at the next sibling.
			streamReader.Seek(jump, SeekOrigin.Begin);

			return boxMetadata;
		}

		/// <summary>
		/// Adds a container reader for a code, replacing any existing one for that code.
		/// </summary>
		public void Register(string fourCC, IContainerBoxMetadataReader containerBoxMetadataReader)
		{
			containerBoxMetadataReader.ThrowIfNull(nameof(containerBoxMetadataReader));
			fourCC.ThrowIfNullOrWhiteSpace(nameof(fourCC));

			m_containerBoxMetadataReaders[fourCC] = containerBoxMetadataReader;
		}

		/// <summary>
		/// Adds a content skipper for a code, replacing any existing one for that code.
		/// </summary>
		public void Register(string fourCC, IBoxContentSkipper boxContentSkipper)
		{
			boxContentSkipper.ThrowIfNull(nameof(boxContentSkipper));
			fourCC.ThrowIfNullOrWhiteSpace(nameof(fourCC));

			m_boxContentSkippers[fourCC] = boxContentSkipper;
		}
	}
}
