/*
 * XML metadata sample entry with a namespace, an optional content encoding, an optional schema
 * location and an optional bit rate box. The factory delegate defaults all of the optional ones to
 * null.
 */
using GalriRa.DataAccess.Mp4.Boxes;

namespace GalriRa.DataAccess.Mp4
{
	public delegate IXmlMetaDataSampleEntry XmlMetaDataSampleEntryFactory(
		ushort dataReferenceIndex,
		string xmlNamespace,
		string contentEncoding = null,
		string schemaLocation = null,
		BitRateBox bitRate = null);

	public interface IXmlMetaDataSampleEntry : IMetaDataSampleEntry, ISampleEntry
	{
		string XmlNamespace { get; }
		string ContentEncoding { get; }
		string SchemaLocation { get; }
		BitRateBox BitRate { get; }
	}
}
