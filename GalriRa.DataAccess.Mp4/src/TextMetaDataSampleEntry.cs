/*
 * Text metadata sample entry: the MIME format must not be null, empty or whitespace, while the
 * content encoding and the BitRateBox are optional, may be null and are kept as given.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Mp4
{
    public class TextMetaDataSampleEntry : MetaDataSampleEntry, ITextMetaDataSampleEntry
    {
        public TextMetaDataSampleEntry(ushort dataReferenceIndex, string mimeFormat, string? contentEncoding = null, BitRateBox? bitRate = null)
            : base(dataReferenceIndex)
        {
            MimeFormat = mimeFormat.ThrowIfNullOrWhiteSpace(nameof(mimeFormat));
            ContentEncoding = contentEncoding;
            BitRate = bitRate;
        }

        public string? ContentEncoding { get; }

        public string MimeFormat { get; }

        public BitRateBox? BitRate { get; }
    }
}
