/*
 * Contract that builds an IVideoSource for a given URI.
 */
using System;

namespace GalriRa.UI.Video
{
    public interface IVideoSourceFactory
    {
        IVideoSource Create(Uri uri);
    }
}
