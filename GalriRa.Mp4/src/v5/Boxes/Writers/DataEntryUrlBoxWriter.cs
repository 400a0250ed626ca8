/*
 * Writes the body of a data-entry URL full box. The base class writes the header, version and
 * flags, and the location follows only when the flag tested below is zero.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class DataEntryUrlBoxWriter : FullBoxWriter<DataEntryUrlBox>, IDataEntryUrlBoxWriter
	{
		public DataEntryUrlBoxWriter(IStandardHeaderWriter standardHeaderWriter, IFullBoxComponentsWriter fullBoxComponentsWriter) : base(standardHeaderWriter, fullBoxComponentsWriter)
		{
		}

		protected override void WriteFullBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] DataEntryUrlBox box)
		{
			// if the flag bit is not set, write the string
			if (box.Flags[2] == 0)
			{
				streamWriter.WriteNullTerminatedUtf8String(box.Location);
			}
		}
	}
}
