namespace GalriRa.UI.Video
{
    /// <summary>
    /// A video source whose Source is an absolute URI other than a file URI.
    /// </summary>
    public interface IUriVideoSource : IVideoSource
    {
    }
}
