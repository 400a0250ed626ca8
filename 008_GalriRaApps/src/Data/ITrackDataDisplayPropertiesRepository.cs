namespace GalriRa.Apps.Data
{
    /// <summary>
    /// TryGet returns false as its first item when the tag is unknown.
    /// </summary>
    public interface ITrackDataDisplayPropertiesRepository
    {
        (bool, ITrackDataDisplayProperties) TryGet(string tag);
    }
}
