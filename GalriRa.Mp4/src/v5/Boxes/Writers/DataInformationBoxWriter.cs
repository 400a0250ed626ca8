/*
 * Writes a data-information box whose body is exactly one data-reference box. The injected writer
 * writes that box after the base class has written this box's standard header.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class DataInformationBoxWriter : BoxWriter<DataInformationBox>, IDataInformationBoxWriter
	{
		private readonly IDataReferenceBoxWriter m_dataReferenceBoxWriter;

		public DataInformationBoxWriter(IStandardHeaderWriter standardHeaderWriter, IDataReferenceBoxWriter dataReferenceBoxWriter) : base(standardHeaderWriter)
		{
			this.m_dataReferenceBoxWriter = dataReferenceBoxWriter.ThrowIfNull(nameof(dataReferenceBoxWriter));
		}

		protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] DataInformationBox box)
		{
			this.m_dataReferenceBoxWriter.Write(streamWriter, box.DataReferenceBox);
		}
	}
}
