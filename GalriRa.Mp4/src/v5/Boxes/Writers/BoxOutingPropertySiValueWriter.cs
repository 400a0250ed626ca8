/*
 * Writes the value part of an SI-valued outing property: a 16-bit quantity unit id, then the
 * number itself, whose encoding the injected number writer picks from the value's storage type.
 * The base class has already written the tag and property type.
 */
using GalriRa.Mp4.v5.Boxes;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BoxOutingPropertySiValueWriter : BoxOutingPropertyWriter<ISiValue>, IBoxOutingPropertySiValueWriter
    {
        private readonly INumberValueWriter m_numberValueWriter;

        public BoxOutingPropertySiValueWriter(INumberValueWriter numberValueWriter)
        {
            m_numberValueWriter = numberValueWriter ?? throw new ArgumentNullException(nameof(numberValueWriter));
        }
    
        /// <inheritdoc />
        protected override void WriteProperty([ValidatedNotNull] IBoxOutingProperty outingProperty, [ValidatedNotNull] IStreamWriter streamWriter)
        {
            // The cast throws if BoxedValue holds something other than an ISiValue.
            var siValue = (ISiValue)outingProperty.BoxedValue;

            streamWriter.WriteUnsignedShort(siValue.QuantityUnitId);
            m_numberValueWriter.Write(siValue.StorageType, siValue.BoxedValue, streamWriter);
        }
    }
}
