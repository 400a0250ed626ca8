/*
 * Looks up track-data display properties by tag, returning a found flag together with the
 * properties.
 */
namespace GalriRa.Apps.Data
{
    public interface ITrackDataDisplayPropertiesRepository
    {
        (bool Exists, ITrackDataDisplayProperties Metadata) TryGet(string tag);
    }
}
