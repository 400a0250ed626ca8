/*
 * Reads a 16-byte GUID property and reorders its bytes into the layout that System.Guid's
 * byte-array constructor expects. The result is always passed to the factory.
 */
using System;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyGuidReader : BoxOutingPropertyReader<Guid>, IBoxOutingPropertyGuidReader
    {
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        private const int s_sizeOfGuid = 16; // GUID is always 16 bytes

        public BoxOutingPropertyGuidReader(IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<Guid> ReadProperty(string tag, MP4PropertyType propertyType, [ValidatedNotNull] IStreamReader streamReader)
        {
            byte[] biteArray = new byte[s_sizeOfGuid];
            streamReader.ReadRawBytes(biteArray);
            // The stored bytes are in big-endian field order. Guid(byte[]) reads its first three
            // fields (4, 2 and 2 bytes) as little-endian, so each of those groups is reversed in
            // place. For example, stored 00 11 22 33 becomes 33 22 11 00, and the Guid text then
            // starts with 00112233. The last 8 bytes are kept as they are.
            Span<byte> slice = biteArray;
            slice.Slice(0, 4).Reverse();
            slice.Slice(4, 2).Reverse();
            slice.Slice(6, 2).Reverse();
            var raw = new Guid(biteArray);

            return m_outingPropertyFactory.Create(raw, tag, propertyType);
        }
    }
}
