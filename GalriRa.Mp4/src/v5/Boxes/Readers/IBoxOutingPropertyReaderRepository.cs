/*
 * Selects the property reader that handles a given MP4PropertyType code.
 */
namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBoxOutingPropertyReaderRepository
{
    IBoxOutingPropertyReader GetReader(MP4PropertyType mp4PropertyType);
}
