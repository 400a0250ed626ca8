/*
 * Builds a synchronizer from the datum span, the comparison spans and the current domain type, all
 * as observable values.
 */
using Qualefen.Collections;
using Qualefen.Data;
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine
{
    public delegate IComparisonSynchronizer ComparisonSynchronizerFactory(IReadOnlyNotifiableValue<IOutingDataSpan> datumSpan, IReadOnlyObservableCollection<IOutingDataSpan> comparisonSpans, INotifiableValue<DomainType> domainType);
}
