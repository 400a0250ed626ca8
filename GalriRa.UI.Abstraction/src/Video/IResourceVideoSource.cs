namespace GalriRa.UI.Video
{
    /// <summary>
    /// A video source whose Source names a bundled resource or a relative path.
    /// </summary>
    public interface IResourceVideoSource : IVideoSource
    {
    }
}
