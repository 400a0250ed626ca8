/*
 * Writes a format version as two unsigned 16-bit values, major then minor, and drops build and
 * revision. Either null argument throws ArgumentNullException.
 */
using Qualefen.Attributes;
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class FormatVersionWriter : IFormatVersionWriter
	{
		/// <inheritdoc />
		public void Write(Version version, IStreamWriter streamWriter)
		{
			if (version == null)
			{
				throw new ArgumentNullException(nameof(version));
			}

			if (streamWriter == null)
			{
				throw new ArgumentNullException(nameof(streamWriter));
			}

			streamWriter.WriteUnsignedShort((ushort)version.Major);
			streamWriter.WriteUnsignedShort((ushort)version.Minor);
		}
	}
}
