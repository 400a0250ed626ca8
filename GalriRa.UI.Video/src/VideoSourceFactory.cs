/*
 * Builds a video source from a URI: file URIs become file sources holding the local path, and
 * other URIs become URI sources holding the URI text.
 */
using Qualefen.Extensions;
using System;

namespace GalriRa.UI.Video;

public class VideoSourceFactory : IVideoSourceFactory
{
    public IVideoSource Create(Uri uri)
    {
        uri.ThrowIfNull(nameof(uri));
        IVideoSource videoSource;
        // An ordinal comparison is enough because Uri reports its scheme in lowercase.
        if (uri.Scheme.Equals(Uri.UriSchemeFile, StringComparison.Ordinal))
        {
            videoSource = new FileVideoSource { Source = uri.LocalPath };
        }
        else
        {
            videoSource = new UriVideoSource { Source = uri.ToString() };
        }
        return videoSource;
    }
}
