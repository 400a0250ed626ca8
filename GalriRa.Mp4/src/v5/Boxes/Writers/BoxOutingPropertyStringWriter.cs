/*
 * Writes the value part of a string outing property as a null-terminated UTF-8 string, after the
 * tag and type header written by the base Write.
 */
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class BoxOutingPropertyStringWriter : BoxOutingPropertyWriter<string>, IBoxOutingPropertyStringWriter
	{
		/// <inheritdoc />
		protected override void WriteProperty([ValidatedNotNull] IBoxOutingProperty outingProperty, [ValidatedNotNull] IStreamWriter streamWriter)
		{
			streamWriter.WriteNullTerminatedUtf8String(((IBoxOutingProperty<string>)outingProperty).Value);
		}
	}
}
