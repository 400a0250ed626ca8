/*
 * Writes a media information box whose body is the data information box followed by the sample
 * table box, each from its own injected writer; the base BoxWriter gets the standard header
 * writer. The sample table writer is typed to IGalriRaSampleEntry, so only sample tables with that
 * entry type can be written through this class.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <summary>
    /// Writer for <see cref="MediaInformationBox"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "For consistency in layout.")]
    public class MediaInformationBoxWriter : BoxWriter<MediaInformationBox>, IMediaInformationBoxWriter
    {
        [ExcludeFromCodeCoverage]
        public MediaInformationBoxWriter(
            IStandardHeaderWriter standardHeaderWriter,
            IDataInformationBoxWriter dataInformationBoxWriter,
            ISampleTableBoxWriter<IGalriRaSampleEntry> sampleTableBoxWriter
        ) :
            base(standardHeaderWriter)
        {
            m_dataInformationBoxWriter = dataInformationBoxWriter.ThrowIfNull("dataInformationBoxWriter");
            m_sampleTableBoxWriter = sampleTableBoxWriter.ThrowIfNull("sampleTableBoxWriter");
        }

        protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] MediaInformationBox box)
        {
            // The data information box comes first; both calls append to the same stream in this
            // order.
            m_dataInformationBoxWriter.Write(streamWriter, box.DataInformationBox);
            m_sampleTableBoxWriter.Write(streamWriter, box.SampleTableBox);
        }

        private readonly IDataInformationBoxWriter m_dataInformationBoxWriter;
        private readonly ISampleTableBoxWriter<IGalriRaSampleEntry> m_sampleTableBoxWriter;
    }
}
