/*
 * Decodes a duration property stored as a signed 64-bit tick count and wraps the TimeSpan as an
 * outing property through the factory.
 */
using System;
using System.IO;
using Qualefen.Attributes;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyTicksReader : BoxOutingPropertyReader<TimeSpan>, IBoxOutingPropertyTicksReader
    {
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        public BoxOutingPropertyTicksReader(IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_outingPropertyFactory = outingPropertyFactory ?? throw new ArgumentNullException(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<TimeSpan> ReadProperty(
            string tag,
            MP4PropertyType propertyType,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader)
        {
            // One tick is 100 ns, so a stored value of 10,000,000 becomes a TimeSpan of exactly
            // one second; negative counts give negative durations.
            var timeSpan = TimeSpan.FromTicks(streamReader.ReadLong());
            return m_outingPropertyFactory.Create(timeSpan, tag, propertyType);
        }
    }
}
