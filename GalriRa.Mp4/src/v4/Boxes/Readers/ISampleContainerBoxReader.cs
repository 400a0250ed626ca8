using GalriRa.DataAccess.Mp4.Boxes.Readers;

namespace GalriRa.Mp4.v4.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="SampleContainerBoxReader"/>.
/// </summary>
public interface ISampleContainerBoxReader : ISampleEntryBoxReader<SampleContainerBox>
{
}
