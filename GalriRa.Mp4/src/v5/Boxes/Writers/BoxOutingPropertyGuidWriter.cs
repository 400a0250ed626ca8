/*
 * Writes a Guid outing property as the raw 16 bytes from Guid.ToByteArray, with no length prefix
 * or terminator.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;

using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class BoxOutingPropertyGuidWriter : BoxOutingPropertyWriter<Guid>, IBoxOutingPropertyGuidWriter
    {
        protected override void WriteProperty(
            [ValidatedNotNull] IBoxOutingProperty outingProperty, 
            [ValidatedNotNull] IStreamWriter streamWriter)
        {
            // ToByteArray stores the first three Guid fields little-endian, so the byte order
            // differs from the Guid's text form.
            streamWriter.WriteRawBytes(((IBoxOutingProperty<Guid>)outingProperty).Value.ToByteArray());
        }
    }
}
