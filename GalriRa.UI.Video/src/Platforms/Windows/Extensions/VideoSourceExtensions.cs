/*
 * Turns a video source into the native URI for Windows playback, returning null for a null source,
 * blank text, text that fails to parse, or a source of any other kind.
 */
namespace GalriRa.UI.Video.Platforms.Windows.Extensions;

public static class VideoSourceExtensions
{
    public static Uri? ToNativeUri(this IVideoSource videoSource)
    {
        Uri? uri = null;
        var source = videoSource?.Source;
        if (!string.IsNullOrWhiteSpace(source))
        {
            switch (videoSource)
            {
                case IUriVideoSource _:
                case IFileVideoSource _:
                    // URI and file sources parse their text as given, and a failed parse leaves
                    // uri null.
                    Uri.TryCreate(source, default(UriCreationOptions), out uri);
                    break;
                case IResourceVideoSource _:
                    // A relative resource name is resolved against the app's folder.
                    Uri.TryCreate(new Uri(AppContext.BaseDirectory), source, out uri);
                    break;
            }
        }
        return uri;
    }
}
