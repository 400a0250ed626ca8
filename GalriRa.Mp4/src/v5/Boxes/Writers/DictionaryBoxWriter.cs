/*
 * Writes the body of any box that holds a ushort-to-string dictionary. Each pair becomes a 16-bit
 * key followed by a null-terminated UTF-8 value, with no leading count, and subclasses only fix
 * the box type.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;
using System;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public abstract class DictionaryBoxWriter<TDictionaryBox> : BoxWriter<TDictionaryBox>, IDictionaryBoxWriter<ushort, string, TDictionaryBox> where TDictionaryBox : DictionaryBox<ushort, string> 
	{
		protected DictionaryBoxWriter(IStandardHeaderWriter standardHeaderWriter) : base(standardHeaderWriter)
		{
		}

		/// <inheritdoc />
		protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNullAttribute] TDictionaryBox box)
		{
			if (box.Dictionary == null)
			{
				throw new ArgumentException("Box contained null dictionary.", nameof(box));
			}

			// An empty dictionary writes no body bytes at all.
			foreach (var channelEntry in box.Dictionary)
			{
				streamWriter.WriteUnsignedShort(channelEntry.Key);
				streamWriter.WriteNullTerminatedUtf8String(channelEntry.Value);
			}
		}
	}
}
