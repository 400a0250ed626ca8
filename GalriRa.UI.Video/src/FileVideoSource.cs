/*
 * Marks a video source as a local file; it adds no members.
 */
namespace GalriRa.UI.Video;

public class FileVideoSource : VideoSource, IFileVideoSource
{

}
