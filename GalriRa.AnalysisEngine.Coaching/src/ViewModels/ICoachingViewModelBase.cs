/*
 * Two contracts: a disposable coaching view model with asynchronous initialize and uninitialize
 * steps and a busy flag, and an initializable parent view model that collects such view models as
 * children through AddChild.
 */
#region Usings
using Qualefen.Initialization;
using Qualefen.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public interface ICoachingViewModelBase :IDisposable
{
    #region Public Metheods
    ValueTask InitializeAsync(CancellationToken cancellationToken = default);
    ValueTask UninitializeAsync(CancellationToken cancellationToken = default);
    #endregion

    #region Public Properties
    bool IsBusy { get; }
    #endregion
}

public interface IInitializableCoachingViewModelBase : IInitializableViewModel
{
    void AddChild(ICoachingViewModelBase child);
}
