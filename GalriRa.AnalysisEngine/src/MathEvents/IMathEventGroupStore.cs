/*
 * Gets an event group, by tag, for an outing's data provider, asynchronously.
 */
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Outing;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.MathEvents;

public interface IMathEventGroupStore
{
    ValueTask<IEventsProvider> GetEventGroupAsync(string eventGroupTag, IOutingDataProvider outing, CancellationToken cancellationToken = default);
}
