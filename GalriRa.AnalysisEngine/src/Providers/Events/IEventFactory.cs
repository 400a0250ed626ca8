/*
 * Builds an event from a stored event record and tags it with its group's tag.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Events;

public delegate IEvent EventFactory(IEventRecord record, string groupTag);
