/*
 * Decodes a property whose value is a null-terminated UTF-8 string and wraps it, with its tag and
 * property type, as an outing property through the factory.
 */
using System.IO;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyStringReader : BoxOutingPropertyReader<string>, IBoxOutingPropertyStringReader
    {
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        public BoxOutingPropertyStringReader(IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<string> ReadProperty(
            string tag,
            MP4PropertyType propertyType,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader)
        {
            // Consumes bytes up to and including the terminator, which leaves the stream at the
            // start of the next field.
            var text = streamReader.ReadNullTerminatedUtf8String();
            return m_outingPropertyFactory.Create(text, tag, propertyType);
        }
    }
}
