/*
 * An app-level analysis session that extends the engine's session interface of the same name with
 * asynchronous initialization.
 */
using GalriRa.AnalysisEngine.Presenter;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.Apps.Tracks;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.Sessions
{
    /// <summary>
    /// The base interface is written with its namespace because this interface reuses the same
    /// name.
    /// </summary>
    public interface IAnalysisSession : AnalysisEngine.Presenter.IAnalysisSession
    {
        Task InitializeAsync(CancellationToken cancellationToken = default);
    }
}
