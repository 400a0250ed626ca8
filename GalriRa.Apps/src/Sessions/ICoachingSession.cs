using System.Threading;

namespace GalriRa.Apps.Sessions
{
    /// <summary>
    /// Extends the engine coaching session with synchronous initialisation that should run before
    /// the session is used.
    /// </summary>
    public interface ICoachingSession : AnalysisEngine.Coaching.Sessions.ICoachingSession
    {
        /// <summary>
        /// Initialize the instance
        /// </summary>
        /// <param name="cancellationToken"></param>
        void Initialize(CancellationToken cancellationToken = default);
    }
}
