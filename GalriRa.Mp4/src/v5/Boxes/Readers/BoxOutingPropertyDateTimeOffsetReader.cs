/*
 * Reads a date-time property stored as a fixed-width ISO 8601 text with an offset. The property is
 * returned only if the text parses. Otherwise null comes back, which the box property reader
 * drops.
 */
using System;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

using static System.String;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyDateTimeOffsetReader : BoxOutingPropertyReader<DateTimeOffset>, IBoxOutingPropertyDateTimeOffsetReader
    {
        private readonly IBoxOutingPropertyFactory m_outingPropertyFactory;

        private const int s_dateTimeFixedLength = 25; // All timestamps in MP4 files are "2022-10-25T01:01:00+00:00"

        public BoxOutingPropertyDateTimeOffsetReader(IBoxOutingPropertyFactory outingPropertyFactory)
        {
            m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
        }

        protected override IBoxOutingProperty<DateTimeOffset> ReadProperty(string tag, MP4PropertyType propertyType, [ValidatedNotNull] IStreamReader streamReader)
        {
            // Exactly 25 bytes are always consumed, whether or not parsing succeeds, so the stream
            // stays aligned for the next property.
            var rawDateTimeOffset = streamReader.ReadUtf8String(s_dateTimeFixedLength);
            IBoxOutingProperty<DateTimeOffset> propertyEntry = null;
            // The format matches the 25 characters: 10 for the date, 1 for T, 8 for HH:mm:ss, and
            // 6 for zzz such as +00:00. The invariant culture keeps parsing independent of the
            // machine locale.
            if (DateTimeOffset.TryParseExact(rawDateTimeOffset, "yyyy-MM-ddTHH:mm:sszzz", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var delimitedDateTime))
            {
                propertyEntry = m_outingPropertyFactory.Create(delimitedDateTime, tag, propertyType);
            }

            // Holds null when the text did not match the exact format.
            return propertyEntry;
        }
    }
}
