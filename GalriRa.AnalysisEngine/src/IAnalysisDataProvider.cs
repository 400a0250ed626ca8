/*
 * Holds the analysis state: one datum span and an observable collection of comparison spans, each
 * loaded asynchronously from an outing. The data domain and the channel-domain configuration are
 * kept as notifiable values that callers can set. The time-region mode is read-only here and
 * changes only through UpdateTimeRegionsAsync.
 */
using Qualefen.Collections;
using Qualefen.Data;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using GalriRa.AnalysisEngine.MathChannels;
using System;

namespace GalriRa.AnalysisEngine;

/// <summary>
/// Disposable, so whoever owns it must dispose it.
/// </summary>
public interface IAnalysisDataProvider : IDisposable
{
    INotifiableValue<DomainType> DomainMode { get; }

    IReadOnlyNotifiableValue<AnalysisTimeRegionCalculationMode> TimeRegionCalculationMode { get; }

    /// <summary>
    /// Read-only; it is changed through the load and clear methods below.
    /// </summary>
    IReadOnlyNotifiableValue<IOutingDataSpan> DatumSpan { get; }

    IReadOnlyObservableCollection<IOutingDataSpan> ComparisonSpans { get; }

    INotifiableValue<IChannelDataDomainConfiguration> ChannelDataDomainConfiguration { get; }

    /// <summary>
    /// <para>This event is used to inform components with local copies of data dependent on the datum time-span that they should
    /// invalidate and obtain fresh data.</para>
    /// </summary>
    [Browsable(false)]
    event EventHandler InvalidateDatumDependents;

    Task<IOutingDataSpan> LoadDatumSpanAsync(IOuting outing, CancellationToken cancellationToken = default);

    Task ClearDatumSpanAsync(CancellationToken cancellationToken = default);

    Task<IOutingDataSpan> LoadComparisonSpanAsync(IOuting outing, CancellationToken cancellationToken = default);

    Task<IOutingDataSpan> LoadOrReplaceFirstComparisonSpanAsync(IOuting outing, CancellationToken cancellationToken = default);

    Task ClearComparisonSpansAsync(CancellationToken cancellationToken = default);

    Task UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default);

    Task ClearAsync(CancellationToken cancellationToken = default);
}
