namespace GalriRa.Apps.ViewModels.Analysis.Video
{
    /// <summary>
    /// Video view model for the primary outing; it drives the shared playback.
    /// </summary>
    public interface IPrimaryVideoViewModel : IVideoViewModel
    {
    }
}
