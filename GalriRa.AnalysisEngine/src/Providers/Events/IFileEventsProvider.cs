namespace GalriRa.AnalysisEngine.Providers.Events;

/// <summary>
/// Provides the events of an event group recorded in the outing's file.
/// </summary>
public interface IFileEventsProvider : IEventsProvider
{
}
