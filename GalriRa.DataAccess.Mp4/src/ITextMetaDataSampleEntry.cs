/*
 * Text metadata sample entry with a MIME format, an optional content encoding and an optional bit
 * rate box. The factory delegate requires only the index and the format and defaults the rest to
 * null.
 */
using GalriRa.DataAccess.Mp4.Boxes;

namespace GalriRa.DataAccess.Mp4
{
	public delegate ITextMetaDataSampleEntry TextMetaDataSampleEntryFactory(
		ushort dataReferenceIndex,
		string mimeFormat,
		string contentEncoding = null,
		BitRateBox bitRate = null);

	public interface ITextMetaDataSampleEntry : IMetaDataSampleEntry, ISampleEntry
	{
		string MimeFormat { get; }
		string ContentEncoding { get; }
		BitRateBox BitRate { get; }
	}
}
