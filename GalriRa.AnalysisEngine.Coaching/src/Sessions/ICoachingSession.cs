/*
 * Holds the coaching context in use as an observable value that may be null, next to a writable
 * observable unit scheme. Loading takes a whole outing document, and Clear is its synchronous
 * counterpart.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Sessions;

public interface ICoachingSession
{
    #region Public Properties
    IReadOnlyNotifiableValue<IOutingCoachingContext?> Current { get; }
    INotifiableValue<UnitSchemeTag> UnitSchemeTag { get; }
    #endregion

    #region Public Methods
    Task LoadCoachingAsync(IOuting outing, CancellationToken cancellationToken = default);
    void Clear(CancellationToken cancellationToken = default);
    #endregion
}
