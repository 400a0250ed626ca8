/*
 * Reads a full box's version byte and flags bytes from the stream.
 */
using Qualefen.IO;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IFullBoxComponentsReader
	{
		(byte version, IReadOnlyList<byte> flags) Read(IStreamReader streamReader);
	}
}
