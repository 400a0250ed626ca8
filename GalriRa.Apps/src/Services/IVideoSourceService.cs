using GalriRa.UI.Video;

using System;

namespace GalriRa.Apps.Services
{
    /// <summary>
    /// Resolves the video to play for an outing; callers must handle a null result when no outing
    /// matches.
    /// </summary>
    public interface IVideoSourceService
    {
        /// <summary>
        /// Try to get a valid video source for the given <paramref name="outingId"/>
        /// </summary>
        /// <param name="outingId"></param>
        /// <returns>null if not outing matching <paramref name="outingId"/> can be found</returns>
        IVideoSource TryGetVideoSource(Guid outingId);
    }
}
