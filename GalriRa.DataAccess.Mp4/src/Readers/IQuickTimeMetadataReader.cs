/*
 * Reads a file's metadata as a map of key strings to string values.
 */
using Qualefen.IO;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Readers
{
	public interface IQuickTimeMetadataReader
	{
		IReadOnlyDictionary<string, string> Read(IMp4File mp4File, IStreamReader streamReader);
	}
}
