/*
 * Reads the tagged properties of a box until the stream reaches the box's end offset. Each
 * property starts with a null-terminated UTF-8 tag and an unsigned-int type code. The type code
 * selects a reader from the repository, and that reader consumes the property's payload.
 */
using System.Collections.Generic;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertiesReader : IBoxOutingPropertiesReader
    {
        private readonly IBoxOutingPropertyReaderRepository m_outingPropertyReaderRepository;

        public BoxOutingPropertiesReader(IBoxOutingPropertyReaderRepository outingPropertyReaderRepository)
        {
            m_outingPropertyReaderRepository = outingPropertyReaderRepository.ThrowIfNull(nameof(outingPropertyReaderRepository));
        }

        public IReadOnlyList<IBoxOutingProperty> Read(IStreamReader streamReader, long boxEnd)
        {
            streamReader.ThrowIfNull(nameof(streamReader));

            var outingProperties = new List<IBoxOutingProperty>();

            // The loop stops once Position reaches or passes boxEnd. A start at or past boxEnd
            // gives an empty list.
            while (streamReader.Position < boxEnd)
            {
                var tag = streamReader.ReadNullTerminatedUtf8String();
                // The unsigned int is cast straight to MP4PropertyType. Which reader handles it is
                // up to the repository.
                var propertyType = (MP4PropertyType)streamReader.ReadUnsignedInt();
                var reader = m_outingPropertyReaderRepository.GetReader(propertyType);
                var outingProperty = reader.Read(tag, propertyType, streamReader);

                // Readers return null for values they cannot turn into a property. Their bytes are
                // still consumed, so the next property starts in the right place.
                if (outingProperty != null)
                {
                    outingProperties.Add(outingProperty);
                }
            }

            return outingProperties;
        }
    }
}
