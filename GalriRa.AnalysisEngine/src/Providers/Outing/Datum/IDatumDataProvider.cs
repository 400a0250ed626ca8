/*
 * The shared contract of datum providers: an observable active data span, async initialization,
 * invalidation and disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public interface IDatumDataProvider : IInvalidatable, IDisposable
{
    IReadOnlyNotifiableValue<IOutingDataSpan> ActiveDataSpan { get; }

    Task InitializeAsync(CancellationToken cancellationToken = default);
}
