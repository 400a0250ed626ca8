/*
 * Creates the events provider for one event group.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Events;

public delegate IFileEventsProvider FileEventsProviderFactory(IEventGroup group);
