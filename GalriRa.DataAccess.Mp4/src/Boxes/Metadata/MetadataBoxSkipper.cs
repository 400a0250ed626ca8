/*
 * Decides whether a 'meta' box begins with the 4-byte version-and-flags field. It does this by
 * testing whether the bytes after that field parse as a run of child boxes that ends exactly at
 * the box end. If they do, the stream is left 4 bytes past the payload start. Otherwise it is left
 * at the payload start, and children are read from there. The probe always restores the position
 * before this final decision.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Headers;
using System;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public class MetadataBoxSkipper : IMetadataBoxSkipper
	{
		private readonly IBoxHeaderReader m_boxHeaderReader;
		private const uint s_fullBoxHeaderSize = 4;

		public MetadataBoxSkipper(
			IBoxHeaderReader boxHeaderReader)
		{
			m_boxHeaderReader = boxHeaderReader
				?? throw new ArgumentNullException(nameof(boxHeaderReader));
		}

		public void SkipNonChildContent(IStreamReader reader, long end)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			var isFullBox = false;
			// The probe only runs when at least 4 bytes remain in the stream. Otherwise the box is
			// treated as having no version-and-flags field.
			if ((reader.Position + s_fullBoxHeaderSize) <= reader.Length)
			{
				reader.Seek(s_fullBoxHeaderSize, System.IO.SeekOrigin.Current);

				isFullBox = ContainsMultiple(reader, end);

				// Returns to the payload start, so the single relative seek below applies to a
				// known position.
				reader.Seek(-s_fullBoxHeaderSize, System.IO.SeekOrigin.Current);
			}

			reader.Seek(isFullBox ? s_fullBoxHeaderSize : 0, System.IO.SeekOrigin.Current);
		}

		/// <summary>
		/// Walks headers from the current position, hopping by each box size. It returns true only
		/// if every header parses, is no smaller than its own header size and stays within end, and
		/// the hops land exactly on end. The stream is always put back where it started.
		/// </summary>
		private bool ContainsMultiple(IStreamReader reader, long end)
		{
			var position = reader.Position;

			var isSuccessful = true;
			for (var boxStart = position; boxStart < end;)
			{
				Headers.BoxHeader boxHeader;
				try
				{
					boxHeader = m_boxHeaderReader.Read(reader);
				}
				catch (Mp4ReadException)
				{
					isSuccessful = false;
					break;
				}

				if (boxHeader.BoxSize < boxHeader.Size)
				{
					isSuccessful = false;
					break;
				}

				var movedPosition = boxStart + (long)boxHeader.BoxSize;

				// A box that would overrun the parent means the guessed layout is wrong, so the
				// probe fails.
				if (movedPosition > end)
				{
					isSuccessful = false;
					break;
				}

				reader.Seek(movedPosition, System.IO.SeekOrigin.Begin);
				boxStart = movedPosition;
			}

			// For example, children of 24 and 16 bytes starting at 112 reach end 152 and match. If
			// the start already equals end, the loop never runs and the result is a match.
			var isEndOfBox = isSuccessful && (reader.Position == end);
			reader.Seek(position, System.IO.SeekOrigin.Begin);

			return isEndOfBox;
		}
	}
}
