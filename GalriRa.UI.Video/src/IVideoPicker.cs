/*
 * Contract for asynchronously obtaining a video file, returned as a string.
 */
using System.Threading.Tasks;

namespace GalriRa.UI.Video;

public interface IVideoPicker
{
    Task<string> GetVideoFileAsync();
}
