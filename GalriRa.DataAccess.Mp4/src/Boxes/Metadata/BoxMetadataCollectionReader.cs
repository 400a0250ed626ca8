/*
 * Reads consecutive sibling boxes from the current stream position up to an absolute end offset.
 * The supplied box reader parses each one, and the results go into a fresh collection from the
 * factory. The caller passes the box reader in, which is how BoxMetadataReader recurses into
 * containers through this class.
 */
using Qualefen.IO;
using System;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public class BoxMetadataCollectionReader : IBoxMetadataCollectionReader
	{
		private readonly Func<IBoxMetadataCollection> m_boxCollectionFactory;

		public BoxMetadataCollectionReader(
			Func<IBoxMetadataCollection> boxCollectionFactory)
		{
			m_boxCollectionFactory = boxCollectionFactory
				?? throw new ArgumentNullException(nameof(boxCollectionFactory));
		}

		public IBoxMetadataCollection Read(
			IBoxMetadataReader boxReader,
			IStreamReader reader,
			long end)
		{
			if (boxReader == null)
			{
				throw new ArgumentNullException(nameof(boxReader));
			}

			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			var collection = m_boxCollectionFactory();

			// Progress depends on boxReader.Read leaving the stream at the end of the box it read,
			// as BoxMetadataReader does. When the position already equals end, the result is an
			// empty collection, not null.
			while (reader.Position < end)
			{
				var box = boxReader.Read(reader);
				// A child that runs past its parent is an error rather than being truncated. For
				// example, a child ending at 140 inside a parent ending at 132 throws.
				if ((long)box.End > end)
				{
					throw new Mp4ReadException("The box extends past the end of its container.");
				}

				collection.Add(box);
			}

			return collection;
		}
	}
}
