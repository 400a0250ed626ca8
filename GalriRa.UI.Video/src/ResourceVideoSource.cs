/*
 * Marks a video source as an app resource name; it adds no members.
 */
namespace GalriRa.UI.Video
{
    public class ResourceVideoSource : VideoSource, IResourceVideoSource
    {
    }
}
