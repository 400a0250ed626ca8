/*
 * Skips the first 8 bytes of a sample entry's fields: 6 reserved bytes plus the 2-byte data
 * reference index. This leaves the stream at the entry's type-specific fields.
 */
using Qualefen.IO;
using System;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public class SampleEntryBoxContentSkipper : ISampleEntryBoxContentSkipper
	{
		private const int s_reservedSpace = 6;
		private const int s_dataReferenceIndexSize = 2;
		private const int s_skippableSize = s_reservedSpace + s_dataReferenceIndexSize;

		public void SkipNonChildContent(IStreamReader reader, long end)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			reader.Seek(s_skippableSize, System.IO.SeekOrigin.Current);
		}
	}
}
