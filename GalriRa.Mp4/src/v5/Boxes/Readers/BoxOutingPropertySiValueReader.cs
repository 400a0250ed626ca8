/*
 * Decodes an SI-value property. It reads a 16-bit significant-figures count and a one-byte numeric
 * type code, hands both with the stream to an ISiValueReader to read the value itself, and wraps
 * the result as an outing property with its tag and type.
 */
using System;
using System.IO;
using Qualefen.Attributes;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertySiValueReader : BoxOutingPropertyReader<ISiValue>,
        IBoxOutingPropertySiValueReader
    {
        private readonly ISiValueReader m_siValueReader;
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        public BoxOutingPropertySiValueReader(
            ISiValueReader numberValueReader,
            IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_siValueReader = numberValueReader ?? throw new ArgumentNullException(nameof(numberValueReader));
            m_outingPropertyFactory = outingPropertyFactory ?? throw new ArgumentNullException(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<ISiValue> ReadProperty(
            string tag,
            MP4PropertyType propertyType,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader)
        {
            // The field order is fixed: the unsigned 16-bit significant-figures count first, then
            // the numeric type byte; the value bytes follow and are consumed by the SI value
            // reader.
            var sigFigs = streamReader.ReadUnsignedShort();
            // The byte is cast without checking, so an unknown code only fails if the SI value
            // reader rejects it.
            var numberType = (NumericDataType)streamReader.ReadByte();
            var value = m_siValueReader.ReadValue(sigFigs, numberType, streamReader);
            return m_outingPropertyFactory.Create(value, tag, propertyType);
        }
    }
}
