/*
 * Writes a DateTime outing property as an unsigned 64-bit count of 100-nanosecond ticks elapsed
 * since Constants.UnixEpoch.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;

using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BoxOutingPropertyEpochTickWriter : BoxOutingPropertyWriter<ulong>, IBoxOutingPropertyEpochTickWriter
    {
        protected override void WriteProperty(
            [ValidatedNotNull] IBoxOutingProperty outingProperty, 
            [ValidatedNotNull] IStreamWriter streamWriter)
        {
            var dateTimeValue = ((IBoxOutingProperty<DateTime>)outingProperty).Value;
            // Subtracting the epoch's ticks makes the value relative to the epoch; one second
            // after the epoch gives 10,000,000.
            var epochTickValue = dateTimeValue.Ticks - Constants.UnixEpoch.Ticks;

            streamWriter.WriteUnsignedLong((ulong)epochTickValue);
        }
    }
}
