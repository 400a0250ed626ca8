/*
 * Video source identified by a source string.
 */
namespace GalriRa.UI.Video
{
    public interface IVideoSource
    {
        string Source { get; }
    }
}
