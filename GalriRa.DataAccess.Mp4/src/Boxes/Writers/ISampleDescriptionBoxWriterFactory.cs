/*
 * Builds a sample description box writer for one sample entry type. It combines a standard header
 * writer, a version-and-flags writer and that type's sample entry writer.
 */
using GalriRa.DataAccess.Mp4.Headers;
using GalriRa.DataAccess.Mp4.Writers;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ISampleDescriptionBoxWriterFactory
	{
		ISampleDescriptionBoxWriter<T> Create<T>(
			IStandardHeaderWriter standardHeaderWriter,
			IFullBoxComponentsWriter fullBoxComponentsWriter,
			ISampleEntryWriter<T> sampleEntryWriter)
			where T : ISampleEntry;
	}
}
