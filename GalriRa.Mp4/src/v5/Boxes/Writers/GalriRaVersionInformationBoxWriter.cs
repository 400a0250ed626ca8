/*
 * Writes the body of the version information box through the BoxWriter base. The body is a format
 * version, then three version values for the MMP, VIP and app sources in that order, and finally a
 * source tag as a null-terminated UTF-8 string.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;

using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class GalriRaVersionInformationBoxWriter : BoxWriter<GalriRaVersionInformationBox>, IGalriRaVersionInformationBoxWriter
    {
        private readonly IFormatVersionWriter m_formatVersionWriter;
        private readonly IVersionTypeWriter m_versionTypeWriter;

        public GalriRaVersionInformationBoxWriter(IStandardHeaderWriter standardHeaderWriter, IFormatVersionWriter formatVersionWriter, IVersionTypeWriter versionTypeWriter)
            : base(standardHeaderWriter)
        {
            m_formatVersionWriter = formatVersionWriter.ThrowIfNull(nameof(formatVersionWriter));
            m_versionTypeWriter = versionTypeWriter.ThrowIfNull(nameof(versionTypeWriter));
        }

        protected override void WriteBox(
            [ValidatedNotNull] IStreamWriter streamWriter, 
            [ValidatedNotNull] GalriRaVersionInformationBox box)
        {
            m_formatVersionWriter.Write(box.FormatVersion, streamWriter);
            // The three source versions share one writer and one layout, so only their position
            // tells them apart in the output.
            m_versionTypeWriter.Write(box.MMPSourceVersion, streamWriter);
            m_versionTypeWriter.Write(box.VIPSourceVersion, streamWriter);
            m_versionTypeWriter.Write(box.AppSourceVersion, streamWriter);
            // The tag is written last and is null-terminated, so it needs no length field.
            streamWriter.WriteNullTerminatedUtf8String(box.SourceTag);
        }
    }
}
