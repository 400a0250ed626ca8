using Qualefen.IO;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IFullBoxComponentsReader
	{
		(byte Version, IReadOnlyList<byte> Flags) Read(IStreamReader streamReader);
	}
}
