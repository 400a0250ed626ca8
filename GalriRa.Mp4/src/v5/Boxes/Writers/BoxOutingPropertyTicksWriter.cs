/*
 * Writes the value part of a TimeSpan outing property as its tick count, in 100-nanosecond units,
 * stored in one 64-bit signed long after the base header.
 */
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class BoxOutingPropertyTicksWriter : BoxOutingPropertyWriter<TimeSpan>, IBoxOutingPropertyTicksWriter
	{
		/// <inheritdoc />
		protected override void WriteProperty([ValidatedNotNull] IBoxOutingProperty outingProperty, [ValidatedNotNull] IStreamWriter streamWriter)
		{
			streamWriter.WriteLong(((IBoxOutingProperty<TimeSpan>)outingProperty).Value.Ticks);
		}
	}
}
