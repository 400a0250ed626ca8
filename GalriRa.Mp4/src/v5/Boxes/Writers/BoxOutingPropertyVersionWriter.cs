/*
 * Writes a System.Version outing property as three unsigned 16-bit values: major, minor and
 * revision. The build number is not written.
 */
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class BoxOutingPropertyVersionWriter : BoxOutingPropertyWriter<System.Version>, IBoxOutingPropertyVersionWriter
	{
		/// <inheritdoc />
		protected override void WriteProperty([ValidatedNotNull] IBoxOutingProperty outingProperty, [ValidatedNotNull] IStreamWriter streamWriter)
		{
			var version = ((IBoxOutingProperty<System.Version>)outingProperty).Value;
			streamWriter.WriteUnsignedShort((ushort)version.Major);
			streamWriter.WriteUnsignedShort((ushort)version.Minor);
			// A Version created with only major and minor has Revision -1, which this cast turns
			// into 65535.
			streamWriter.WriteUnsignedShort((ushort)version.Revision);
		}
	}
}
