/*
 * Immutable XML metadata sample entry that requires a namespace and keeps an optional content
 * encoding, schema location and bit rate box.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Mp4
{
    public class XmlMetaDataSampleEntry : MetaDataSampleEntry, IXmlMetaDataSampleEntry
    {
        /// <summary>
        /// Only the namespace is checked, and it must not be null, empty or whitespace; the other
        /// values may stay null.
        /// </summary>
        public XmlMetaDataSampleEntry(ushort dataReferenceIndex, string xmlNamespace, string? contentEncoding = null, string? schemaLocation = null, BitRateBox? bitRate = null) : base(dataReferenceIndex)
        {
            XmlNamespace = xmlNamespace.ThrowIfNullOrWhiteSpace(nameof(xmlNamespace));
            ContentEncoding = contentEncoding;
            SchemaLocation = schemaLocation;
            BitRate = bitRate;
        }

        public string? ContentEncoding { get; }

        public string XmlNamespace { get; }

        public string? SchemaLocation { get; }

        public BitRateBox? BitRate { get; }
    }
}
