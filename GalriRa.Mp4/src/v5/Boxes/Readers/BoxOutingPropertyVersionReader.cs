/*
 * Decodes a version property stored as three unsigned 16-bit numbers and wraps the resulting
 * Version as an outing property through the factory.
 */
using System;
using System.IO;
using Qualefen.Attributes;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyVersionReader : BoxOutingPropertyReader<Version>, IBoxOutingPropertyVersionReader
    {
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        public BoxOutingPropertyVersionReader(IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_outingPropertyFactory = outingPropertyFactory ?? throw new ArgumentNullException(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<Version> ReadProperty(
            string tag,
            MP4PropertyType propertyType,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader)
        {
            var major = streamReader.ReadUnsignedShort();
            var minor = streamReader.ReadUnsignedShort();
            var build = streamReader.ReadUnsignedShort();

            // The third value read goes into the revision slot and the build slot is fixed at 0,
            // so the stored values 2, 5, 7 produce Version 2.5.0.7.
            var version = new Version(major, minor, 0, build);
            return m_outingPropertyFactory.Create(version, tag, propertyType);
        }
    }
}
