namespace GalriRa.UI.Video
{
    /// <summary>
    /// A video source whose Source is a local file path.
    /// </summary>
    public interface IFileVideoSource : IVideoSource
    {
    }
}
