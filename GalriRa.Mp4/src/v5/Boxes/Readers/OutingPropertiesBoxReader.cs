/*
 * Reads an outing properties box by passing the stream to the properties reader, which consumes
 * entries up to the box end. The box is then wrapped around the result.
 */
namespace GalriRa.Mp4.v5.Boxes.Readers
{
    using System;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using Qualefen.IO;

    public class OutingPropertiesBoxReader : BoxReader<OutingPropertiesBox>, IOutingPropertiesBoxReader
    {
        private readonly IBoxOutingPropertiesReader m_outingPropertiesReader;

        public OutingPropertiesBoxReader(IBoxOutingPropertiesReader outingPropertiesReader)
        {
            m_outingPropertiesReader = outingPropertiesReader ?? throw new ArgumentNullException(nameof(outingPropertiesReader));
        }

        protected override OutingPropertiesBox ReadBox(BoxMetadata boxMetadata, IStreamReader streamReader)
        {
            // The box end offset, cast to long, is the limit the properties reader uses to stop.
            return new OutingPropertiesBox(m_outingPropertiesReader.Read(streamReader, (long)boxMetadata.End));
        }
    }
}
