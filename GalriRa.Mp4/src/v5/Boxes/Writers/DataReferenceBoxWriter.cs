/*
 * Writes the body of a data-reference full box: a 32-bit unsigned entry count, then each child
 * data-entry URL box in enumeration order, written by the injected writer. The base class writes
 * the header, version and flags first. The count comes from the same collection that is then
 * enumerated.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class DataReferenceBoxWriter : FullBoxWriter<DataReferenceBox>, IDataReferenceBoxWriter
	{
		private readonly IDataEntryUrlBoxWriter m_dataEntryUrlBoxWriter;

		public DataReferenceBoxWriter(IStandardHeaderWriter standardHeaderWriter, IFullBoxComponentsWriter fullBoxComponentsWriter, IDataEntryUrlBoxWriter dataEntryUrlBoxWriter) : base(standardHeaderWriter, fullBoxComponentsWriter)
		{
			this.m_dataEntryUrlBoxWriter = dataEntryUrlBoxWriter.ThrowIfNull(nameof(dataEntryUrlBoxWriter));
		}

		protected override void WriteFullBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] DataReferenceBox box)
		{
			streamWriter.WriteUnsignedInt((uint)box.Boxes.Count);

			foreach (var dataEntryBox in box.Boxes)
			{
				this.m_dataEntryUrlBoxWriter.Write(streamWriter, dataEntryBox);
			}
		}
	}
}
