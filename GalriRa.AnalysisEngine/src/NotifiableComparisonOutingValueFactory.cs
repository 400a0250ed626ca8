/*
 * Wraps one index of the comparison span collection as a notifiable value.
 */
using Qualefen.Collections;
using Qualefen.Data;
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine
{
    public delegate INotifiableIndexedCollectionValue<IOutingDataSpan, IReadOnlyObservableCollection<IOutingDataSpan>> NotifiableComparisonOutingValueFactory(IReadOnlyObservableCollection<IOutingDataSpan> collection, int index);
}
