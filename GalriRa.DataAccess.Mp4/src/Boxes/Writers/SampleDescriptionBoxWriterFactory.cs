/*
 * Builds a SampleDescriptionBoxWriter for a chosen sample entry type from the supplied header,
 * full box and entry writers. This lets callers pick T at the call site without referencing the
 * concrete generic class.
 */
using GalriRa.DataAccess.Mp4.Headers;
using GalriRa.DataAccess.Mp4.Writers;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers;

public class SampleDescriptionBoxWriterFactory : ISampleDescriptionBoxWriterFactory
{
    public ISampleDescriptionBoxWriter<T> Create<T>(
        IStandardHeaderWriter standardHeaderWriter,
        IFullBoxComponentsWriter fullBoxComponentsWriter,
        ISampleEntryWriter<T> sampleEntryWriter) where T : ISampleEntry
    {
        return new SampleDescriptionBoxWriter<T>(standardHeaderWriter, fullBoxComponentsWriter, sampleEntryWriter);
    }
}
