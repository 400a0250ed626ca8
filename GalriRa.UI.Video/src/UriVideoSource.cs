/*
 * Marks a video source as a network URI; it adds no members.
 */
namespace GalriRa.UI.Video
{
    public class UriVideoSource : VideoSource, IUriVideoSource
    {
    }
}
