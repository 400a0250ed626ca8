/*
 * Holds one analysis session: an optional datum span plus a collection of comparison spans. Each
 * span is built from an outing and a track definition resolved for the current time region
 * calculation mode. Every public operation runs under one shared semaphore. Operations that
 * replace the datum, clear it or change the mode first call the cancellation synchronizer, so that
 * a queued datum-range handler run is abandoned. While a datum span is current, its range change
 * handler stays subscribed. In Datum mode, that handler re-resolves and reapplies every comparison
 * track.
 */
using System.ComponentModel;
using System.Threading;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using Qualefen;
using Qualefen.Collections;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers;

public class AnalysisDataProvider : IAnalysisDataProvider, IDisposable
{
    private readonly IChannelDataDomainAsyncFactory m_channelDataDomainAsyncFactory;
    private readonly OutingDataProviderFactory m_outingDataProviderFactory;
    private readonly OutingDataSpanFactory m_outingDataSpanFactory;

    private readonly ILogger m_logger;
    /// <summary>
    /// Created once and shared with the range handler. The handler uses the token from the source
    /// returned by CancelAndCreateAsync when it waits on the semaphore. The datum and mode
    /// operations call CancelAndCreateAsync too, which lets them supersede a handler run that is
    /// still waiting.
    /// </summary>
    private readonly ICancellationSynchronizer m_datumRangeCancellationSynchronizer;
    /// <summary>
    /// Kept separately from m_timeRegionCalculationMode so that ClearAsync can restore the mode
    /// passed to the constructor.
    /// </summary>
    private readonly AnalysisTimeRegionCalculationMode m_defaultAnalysisTimeRegionCalculationMode;
    private readonly IComparisonSynchronizer m_comparisonSynchronizer;
    /// <summary>
    /// Entered with a using guard by every public mutating method and by the range handler, so
    /// loads, clears and mode updates do not interleave.
    /// </summary>
    private readonly ISemaphoreSlim m_semaphore;

    /// <summary>
    /// Null until a datum is loaded. This same instance is given to the track definition provider,
    /// so that provider reads whichever datum is current when it resolves a comparison track.
    /// </summary>
    private readonly INotifiableValue<IOutingDataSpan?> m_datumSpan;
    private readonly IConcurrentObservableCollection<IOutingDataSpan> m_comparisonSpans;
    private readonly INotifiableValue<AnalysisTimeRegionCalculationMode> m_timeRegionCalculationMode;
    private readonly IAnalysisTrackDefinitionProvider m_analysisTrackDefinitionProvider;

    /// <summary>
    /// Set on the first disposing call, so later Dispose calls do nothing.
    /// </summary>
    private bool m_isDisposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalysisDataProvider"/> class.
    /// </summary>
    /// <param name="channelDataDomainAsyncFactory"></param>
    /// <param name="outingDataProviderFactory"></param>
    /// <param name="outingDataSpanFactory"></param>
    /// <param name="notifiableValueFactory"></param>
    /// <param name="observableDataSpanCollectionFactory"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public AnalysisDataProvider(IChannelDataDomainAsyncFactory channelDataDomainAsyncFactory, OutingDataProviderFactory outingDataProviderFactory, OutingDataSpanFactory outingDataSpanFactory, INotifiableValueFactory notifiableValueFactory, Func<IConcurrentObservableCollection<IOutingDataSpan>> observableDataSpanCollectionFactory, ComparisonSynchronizerFactory comparisonSynchronizerFactory, Func<ISemaphoreSlim> semaphoreFactory, Func<ICancellationSynchronizer> cancellationSynchronizerFactory, AnalysisTrackDefinitionProviderFactory analysisTrackDefinitionProviderFactory, ChannelDataDomainConfigurationFactory channelDataDomainConfigurationFactory, ILogger logger, AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode)
    {
        // This factory is used only to build the notifiable values below, so it is checked here
        // rather than stored.
        _ = notifiableValueFactory.ThrowIfNull();

        m_channelDataDomainAsyncFactory = channelDataDomainAsyncFactory.ThrowIfNull();
        m_outingDataProviderFactory = outingDataProviderFactory.ThrowIfNull();
        m_outingDataSpanFactory = outingDataSpanFactory.ThrowIfNull();
        m_logger = logger.ThrowIfNull();

        // The domain configuration is built for the distance channel tag's value. It is exposed as
        // a notifiable value and handed to every span in LoadOutingDataSpanAsync.
        var datumMode = GalriRa.Tags.ChannelTags.Distance.Value;
        var xDomainConfiguration = channelDataDomainConfigurationFactory.ThrowIfNull().Invoke(datumMode);
        var configuration = (IChannelDataDomainConfiguration)xDomainConfiguration;
        ChannelDataDomainConfiguration = notifiableValueFactory.Create(configuration);
        m_defaultAnalysisTimeRegionCalculationMode = analysisTimeRegionCalculationMode;

        // The domain starts in Time regardless of the constructor arguments.
        DomainMode = notifiableValueFactory.Create(DomainType.Time);
        m_timeRegionCalculationMode = notifiableValueFactory.Create(analysisTimeRegionCalculationMode);
        m_datumSpan = notifiableValueFactory.Create<IOutingDataSpan?>(null);
        m_comparisonSpans = observableDataSpanCollectionFactory.ThrowIfNull().Invoke();

        // Must follow the creation of m_datumSpan, because the provider keeps the instance it is
        // given.
        m_analysisTrackDefinitionProvider = analysisTrackDefinitionProviderFactory.ThrowIfNull().Invoke(m_datumSpan);

        m_semaphore = semaphoreFactory.ThrowIfNull().Invoke();
        m_datumRangeCancellationSynchronizer = cancellationSynchronizerFactory.ThrowIfNull().Invoke();

        // Runs last because the DatumSpan, ComparisonSpans and DomainMode properties it receives
        // must already be backed by created values.
        m_comparisonSynchronizer = comparisonSynchronizerFactory.ThrowIfNull().Invoke(DatumSpan, ComparisonSpans, DomainMode);
    }

    #region Disposing

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Detaches the range handler from the current datum span and disposes the comparison
    /// synchronizer. The spans themselves are left as they are.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            // Set before any teardown, so a repeated call skips it.
            m_isDisposed = true;

            var datumSpan = m_datumSpan.Value;
            if (datumSpan is not null)
            {
                datumSpan.Range.ValueChanged -= DatumSpan_Range_ValueChanged;
            }
            m_comparisonSynchronizer.Dispose();
        }
    }

    #endregion

    #region Public Properties

    public INotifiableValue<DomainType> DomainMode
    {
        get;
    }

    public IReadOnlyNotifiableValue<AnalysisTimeRegionCalculationMode> TimeRegionCalculationMode => m_timeRegionCalculationMode;

    public IReadOnlyNotifiableValue<IOutingDataSpan?> DatumSpan => m_datumSpan;

    public IReadOnlyObservableCollection<IOutingDataSpan> ComparisonSpans => m_comparisonSpans;

    public INotifiableValue<IChannelDataDomainConfiguration> ChannelDataDomainConfiguration
    {
        get;
    }

    #endregion

    /// <summary>
    /// Raised only by UpdateTimeRegionsAsync, after all spans have been re-tracked and the new mode
    /// has been stored.
    /// </summary>
    [Browsable(false)]
    public event EventHandler? InvalidateDatumDependents;

    #region Public Methods

    /// <summary>
    /// Create and populate the <see cref="DatumSpan"/> data.
    /// </summary>
    /// <param name="outing"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    public async Task<IOutingDataSpan> LoadDatumSpanAsync(IOuting outing, CancellationToken cancellationToken = default)
    {
        _ = outing.ThrowIfNull();

        // Cancels any handler run queued for the old datum before this method waits on the
        // semaphore, so that run cannot reapply comparisons after the datum is replaced.
        await m_datumRangeCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);
        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

        // We need to check if we're loading the exact same outing file as we're
        // currently examining, as we would need to do some fancy recalibrating to
        // make everything line up appropriately. Let's avoid that for now.
        var currentDatumSpan = m_datumSpan.Value;
        // Returns the existing span without re-resolving its track or touching the comparisons.
        if (currentDatumSpan is not null && currentDatumSpan.ContainsOuting(outing)) return currentDatumSpan;

        // Unhook the event handler so that when we start mucking around with
        // time regions, we don't fire any events before we're done.
        if (currentDatumSpan is not null)
        {
            currentDatumSpan.Range.ValueChanged -= DatumSpan_Range_ValueChanged;
        }

        // Determine how we want to calculate the time regions
        var calculationMode = m_timeRegionCalculationMode.Value;

        // Generate a new track from the given outing content (or not)
        var trackDefinition = await m_analysisTrackDefinitionProvider.GetDatumTrackDefinitionOrDefaultAsync(outing, calculationMode, cancellationToken).ConfigureAwait(false);

        // The new datum must be fully loaded and in place before the comparisons are reapplied, as
        // in Datum mode they resolve against the current datum value.
        var datumSpan = await LoadOutingDataSpanAsync(outing, trackDefinition, true, cancellationToken).ConfigureAwait(false);

        // Rehook our range changed event handler
        datumSpan.Range.ValueChanged += DatumSpan_Range_ValueChanged;

        // Update the value, firing the ValueChanged event
        m_datumSpan.Value = datumSpan;

        // A snapshot is iterated because the loop awaits each span, and the live concurrent
        // collection could change meanwhile.
        var comparisonSpansCopy = m_comparisonSpans.ToArray();
        foreach (var comparisonSpan in comparisonSpansCopy)
        {
            // Resolved with the mode captured at the start. In Datum mode, each comparison now
            // reads the new datum's range.
            var comparisonTrackDefinition = await m_analysisTrackDefinitionProvider.GetComparisonTrackDefinitionOrDefaultAsync(comparisonSpan.Outing, calculationMode, cancellationToken).ConfigureAwait(false);
            await comparisonSpan.ApplyTrackAndUpdateRangeAsync(comparisonTrackDefinition, cancellationToken).ConfigureAwait(false);
        }

        return datumSpan;
    }

    public async Task ClearDatumSpanAsync(CancellationToken cancellationToken = default)
    {
        // Supersedes a pending range handler run, exactly as LoadDatumSpanAsync does.
        await m_datumRangeCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);
        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

        var currentDatumSpan = m_datumSpan.Value;
        if (currentDatumSpan is not null)
        {
            // No need to keep listening for range changes
            // on the datum data anymore
            currentDatumSpan.Range.ValueChanged -= DatumSpan_Range_ValueChanged;

            // Clear the datum span value
            m_datumSpan.Value = null;

            // If in datum-time mode, clear all the comparison track definitions as well.
            if (m_timeRegionCalculationMode.Value is AnalysisTimeRegionCalculationMode.Datum)
            {
                var comparisonSpansCopy = m_comparisonSpans.ToArray();
                foreach (var comparisonDataSpan in comparisonSpansCopy)
                {
                    // A null track definition removes the track that was derived from the datum
                    // range. In other modes, comparison tracks do not depend on the datum, so they
                    // are kept.
                    await comparisonDataSpan.ApplyTrackAndUpdateRangeAsync(null, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }

    public async Task<IOutingDataSpan> LoadComparisonSpanAsync(IOuting outing, CancellationToken cancellationToken = default)
    {
        _ = outing.ThrowIfNull();

        // Unlike the datum operations, this does not cancel a pending range handler run. It only
        // waits its turn on the semaphore.
        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

        var calculationMode = m_timeRegionCalculationMode.Value;
        // In Datum mode, the track comes from the current datum's range. If there is no datum or
        // range yet, the track is null.
        var comparisonSpan = await CreateComparisonSpanAsync(outing, calculationMode, cancellationToken).ConfigureAwait(false);

        // Add the data to our collection.
        m_comparisonSpans.Add(comparisonSpan);

        return comparisonSpan;
    }

    public async Task<IOutingDataSpan> LoadOrReplaceFirstComparisonSpanAsync(IOuting outing, CancellationToken cancellationToken = default)
    {
        _ = outing.ThrowIfNull();

        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

        var calculationMode = m_timeRegionCalculationMode.Value;
        var comparisonSpan = await CreateComparisonSpanAsync(outing, calculationMode, cancellationToken).ConfigureAwait(false);

        // Add the data to our collection.
        if (m_comparisonSpans.Count > 0)
        {
            // Only index 0 is swapped. For example, with three comparisons the count stays three
            // and the other two are kept.
            m_comparisonSpans[0] = comparisonSpan;
        }
        else
        {
            m_comparisonSpans.Add(comparisonSpan);
        }

        return comparisonSpan;
    }

    public async Task ClearComparisonSpansAsync(CancellationToken cancellationToken = default)
    {
        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);
        // Comparison spans are removed from the collection only. The datum and the mode are not
        // affected.
        m_comparisonSpans.Clear();
    }

    #endregion

    public async Task UpdateTimeRegionsAsync(AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken = default)
    {
        await m_datumRangeCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);
        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

        // UpdateTimeRegions is typically called when a Track is applied, so make sure
        // to update the time region, even in the where mode matches the current mode.
        if (mode is AnalysisTimeRegionCalculationMode.Track || m_timeRegionCalculationMode.Value != mode)
        {
            m_logger.Log(LogSeverity.Information, $"Updating analysis time regions. Calculation Mode: {mode}");

            var datumSpan = m_datumSpan.Value;
            if (datumSpan is not null)
            {
                // The datum is re-tracked before the comparisons, because in Datum mode the
                // comparison lookup reads the datum's resulting range.
                var trackDefinition = await m_analysisTrackDefinitionProvider.GetDatumTrackDefinitionOrDefaultAsync(datumSpan.Outing, mode, cancellationToken).ConfigureAwait(false);
                // This may change the datum range and raise the range handler. That handler waits
                // on the semaphore held here, so it can only proceed after this method releases
                // it.
                await datumSpan.ApplyTrackAndUpdateRangeAsync(trackDefinition, cancellationToken).ConfigureAwait(false);
            }

            var comparisonSpansCopy = m_comparisonSpans.ToArray();
            foreach (var comparisonOuting in comparisonSpansCopy)
            {
                var trackDefinition = await m_analysisTrackDefinitionProvider.GetComparisonTrackDefinitionOrDefaultAsync(comparisonOuting.Outing, mode, cancellationToken).ConfigureAwait(false);
                await comparisonOuting.ApplyTrackAndUpdateRangeAsync(trackDefinition, cancellationToken).ConfigureAwait(false);
            }

            // The new mode is stored only after every span is updated. Readers of
            // TimeRegionCalculationMode therefore see the old mode while the spans are being
            // rebuilt.
            m_timeRegionCalculationMode.Value = mode;
            InvalidateDatumDependents?.Invoke(this, EventArgs.Empty);
        }
    }

    public async Task ClearAsync(CancellationToken cancellationToken = default)
    {
        // No handler cancellation happens here. The handler is unhooked instead, so the cleared
        // datum stops triggering comparison updates.
        using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

        var datumDataSpan = m_datumSpan.Value;
        if (datumDataSpan is not null)
        {
            datumDataSpan.Range.ValueChanged -= DatumSpan_Range_ValueChanged;
        }

        m_datumSpan.Value = null;
        m_comparisonSpans.Clear();
        // Restores the mode given to the constructor, not DomainMode.
        m_timeRegionCalculationMode.Value = m_defaultAnalysisTimeRegionCalculationMode;
    }

    #region Private Methods

    /// <summary>
    /// The order matters. The data provider is created with this instance and the track, and it is
    /// initialized before the span that wraps it is created. The span is then initialized with the
    /// shared domain configuration, the track and the datum flag.
    /// </summary>
    private async Task<IOutingDataSpan> LoadOutingDataSpanAsync(IOuting outing, ITrackDefinition? trackDefinition, bool isDatum, CancellationToken cancellationToken)
    {
        // Create the data provider
        var dataProvider = m_outingDataProviderFactory(outing, this, trackDefinition);
        await dataProvider.InitializeAsync(cancellationToken).ConfigureAwait(false);

        // Create the data span
        var dataSpan = m_outingDataSpanFactory(dataProvider);
        await dataSpan.InitializeAsync(ChannelDataDomainConfiguration, trackDefinition, isDatum, cancellationToken).ConfigureAwait(false);

        return dataSpan;
    }

    /// <summary>
    /// Builds the span without adding it anywhere. The calling method decides whether to add it or
    /// replace the first entry.
    /// </summary>
    private async Task<IOutingDataSpan> CreateComparisonSpanAsync(IOuting outing, AnalysisTimeRegionCalculationMode mode, CancellationToken cancellationToken)
    {
        var trackDefinition = await m_analysisTrackDefinitionProvider.GetComparisonTrackDefinitionOrDefaultAsync(outing, mode, cancellationToken).ConfigureAwait(false);

        // Create the data span
        return await LoadOutingDataSpanAsync(outing, trackDefinition, false, cancellationToken).ConfigureAwait(false);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Acts only in Datum mode, and uses the mode read when the event fires. A newer call to
    /// CancelAndCreateAsync cancels this run's token. That ends the semaphore wait or a track
    /// lookup, and the cancellation is swallowed by the catch below.
    /// </summary>
    private async void DatumSpan_Range_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRange?> e)
    {
        var calculationMode = m_timeRegionCalculationMode.Value;
        if (calculationMode is not AnalysisTimeRegionCalculationMode.Datum) return;

        var tokenSource = await m_datumRangeCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);
        var cancellationToken = tokenSource.Token;
        try
        {
            // Waits with the handler's own token, so the wait is abandoned once a later datum or
            // mode operation supersedes it.
            using var guard = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false);

            // Datum-time regions have changed, let's reapply the comparison tracks to the
            // new datum-time regions.
            var comparisonSpansCopy = m_comparisonSpans.ToArray();
            foreach (var comparisonDataSpan in comparisonSpansCopy)
            {
                var comparisonTrackDefinition = await m_analysisTrackDefinitionProvider.GetComparisonTrackDefinitionOrDefaultAsync(comparisonDataSpan.Outing, calculationMode, cancellationToken).ConfigureAwait(false);
                await comparisonDataSpan.ApplyTrackAndUpdateRangeAsync(comparisonTrackDefinition, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException) { }
    }

    #endregion
}
