/*
 * Hint sample entry that holds raw data bytes, with a factory delegate that builds one from the
 * index and the data.
 */
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4
{
	public delegate IHintSampleEntry HintSampleEntryFactory(
		ushort dataReferenceIndex,
		IReadOnlyList<byte> data);

	public interface IHintSampleEntry : ISampleEntry
	{
		IReadOnlyList<byte> Data { get; }
	}
}
