/*
 * Writes a sequence of outing properties. For each property it looks up a writer keyed by the
 * property's Tag in the injected repository and lets that writer emit it. Properties appear in the
 * order the sequence yields them, with no count written first, and a property repeated in the
 * input is written each time.
 */
using System;
using System.Collections.Generic;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <inheritdoc />
    public class OutingPropertiesWriter : IOutingPropertiesWriter
    {
        /// <inheritdoc />
        /// <remarks>If a tag is found which does not have a defined <see cref="IBoxOutingPropertyWriter" /> it is skipped.</remarks>
        public void WriteProperties(IEnumerable<IBoxOutingProperty> outingProperties, IStreamWriter streamWriter)
        {
            if (outingProperties == null)
            {
                throw new ArgumentNullException(nameof(outingProperties));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            foreach (IBoxOutingProperty boxOutingProperty in outingProperties)
            {
                // A tag the repository has no writer for is skipped silently, so that property
                // leaves no bytes in the stream and raises no error.
                if (!m_outingPropertyWriterRepository.TryGetOutingPropertyWriter(boxOutingProperty.Tag, out IBoxOutingPropertyWriter writer))
                {
                    continue;
                }

                writer.Write(boxOutingProperty, streamWriter);
            }
        }

        public OutingPropertiesWriter(IBoxOutingPropertyWriterRepository outingPropertyWriterRepository)
        {
            m_outingPropertyWriterRepository = outingPropertyWriterRepository ?? throw new ArgumentNullException(nameof(outingPropertyWriterRepository));
        }

        private readonly IBoxOutingPropertyWriterRepository m_outingPropertyWriterRepository;
    }
}
