/*
 * Handler for a new measurement value, with a cancellation token passed alongside it.
 */
namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public delegate void ValueChangedEventHandler<TMeasurement>(object sender, TMeasurement newValue, CancellationToken cancellationToken);
