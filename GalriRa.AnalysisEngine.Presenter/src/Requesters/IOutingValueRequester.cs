using GalriRa.AnalysisEngine.Providers;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// A contract for an outing value requester.
/// </summary>
/// <typeparam name="TMeasurement">The type of measurement.</typeparam>
public interface IOutingValueRequester<TMeasurement> : IUnitProvider, IDisposable
{
    /// <summary>
    /// Occurs after the value is changed.
    /// </summary>
    event ValueChangedEventHandler<TMeasurement> ValueChanged;

    /// <summary>
    /// Gets the value last sent to the subscribers, or the default before the first one.
    /// </summary>
    TMeasurement Value { get; }
}
