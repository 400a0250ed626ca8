/*
 * Writes a date-time outing property's DateTimeOffset value as UTF-8 text. The format is
 * year-month-day, a literal T, hours:minutes:seconds and a signed hh:mm offset.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;

using Qualefen.Attributes;
using Qualefen.IO;

using System.Globalization;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BoxOutingPropertyDateTimeOffsetWriter : BoxOutingPropertyWriter<DateTime>, IBoxOutingPropertyDateTimeOffsetWriter
    {
        protected override void WriteProperty(
            [ValidatedNotNull] IBoxOutingProperty outingProperty, 
            [ValidatedNotNull] IStreamWriter streamWriter)
        {
            // The invariant culture keeps the digits and separators independent of the machine's
            // regional settings.
            streamWriter.WriteUtf8String(((IBoxOutingProperty<DateTimeOffset>)outingProperty).Value.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture));
        }
    }
}
