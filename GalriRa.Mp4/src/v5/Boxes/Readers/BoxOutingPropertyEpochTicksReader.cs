/*
 * Reads a date property stored as an unsigned 64-bit tick count and adds those ticks to
 * Constants.UnixEpoch. Counts that cannot fit in a long yield null, which the box property reader
 * drops.
 */
using System;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyEpochTicksReader : BoxOutingPropertyReader<DateTime>, IBoxOutingPropertyEpochTicksReader
    {
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        public BoxOutingPropertyEpochTicksReader(IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<DateTime> ReadProperty(string tag, MP4PropertyType propertyType, [ValidatedNotNull] IStreamReader streamReader)
        {
            // Stays null (default) unless the tick count passes the range check below.
            IBoxOutingProperty<DateTime> propertyEntry = default;
            var rawDateTimeOffset = streamReader.ReadUnsignedLong();
            // Values above long.MaxValue would turn negative when cast, so they are skipped
            // instead of producing a date before the epoch.
            if (rawDateTimeOffset <= long.MaxValue)
            {
                // One tick is 100 ns, so 10,000,000 gives one second after the epoch. A result
                // past DateTime.MaxValue throws inside AddTicks, and the base class wraps that
                // exception.
                var epochDate = Constants.UnixEpoch.AddTicks((long)rawDateTimeOffset);
                propertyEntry = m_outingPropertyFactory.Create(epochDate, tag, propertyType);
            }

            return propertyEntry;
        }
    }
}
