/*
 * Reads the children of an 'stsd' box. It skips the 4-byte version and flags, reads a 32-bit entry
 * count, then reads that many sample entry boxes through the supplied box reader. The count, not
 * an end offset, bounds the read.
 */
using Qualefen.IO;
using System;
using System.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public class SampleEntryMetadataReader : ISampleEntryMetadataReader
	{
		private readonly Func<IBoxMetadataCollection> m_boxMetadataCollectionFactory;
		private const uint s_fullBoxHeaderSize = 4;

		public SampleEntryMetadataReader(
			Func<IBoxMetadataCollection> boxMetadataCollectionFactory)
		{
			m_boxMetadataCollectionFactory = boxMetadataCollectionFactory
				?? throw new ArgumentNullException(nameof(boxMetadataCollectionFactory));
		}

		public IBoxMetadataCollection Read(
			IBoxMetadataReader boxReader,
			IStreamReader streamReader,
			CancellationToken cancellationToken = default)
		{
			if (boxReader == null)
			{
				throw new ArgumentNullException(nameof(boxReader));
			}

			if (streamReader == null)
			{
				throw new ArgumentNullException(nameof(streamReader));
			}

			// Expects the stream at the payload start, right after the box header, which is where
			// BoxMetadataReader leaves it for this code.
			streamReader.Seek(s_fullBoxHeaderSize, SeekOrigin.Current);

			var entryCount = streamReader.ReadUnsignedInt();
			// A count of zero returns null rather than an empty collection, so callers must handle
			// null children for 'stsd'.
			IBoxMetadataCollection boxCollection = entryCount > 0
				? m_boxMetadataCollectionFactory()
				: null;

			// Each boxReader.Read seeks to the end of the entry it read, so the next iteration
			// starts at the next entry.
			for (uint i = 0; i < entryCount; ++i)
			{
				var box = boxReader.Read(streamReader, cancellationToken);

				boxCollection.Add(box);
			}

			return boxCollection;
		}
	}
}
