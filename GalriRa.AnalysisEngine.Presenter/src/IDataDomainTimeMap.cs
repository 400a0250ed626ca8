using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <summary>
    /// Maps player positions to video positions and back through a shared data domain.
    /// </summary>
    public interface IDataDomainTimeMap : IVideoPlayerPositionMap
    {
    }
}
