/*
 * Keeps two lists of weighted time-region view models, one for the primary context and one for the
 * datum context, and keeps each list's selected item in step with that context's data span range.
 * Initialization and the primary or datum change hooks lead into UpdatePrimaryAsync or
 * UpdateDatumAsync, which detach the handlers from the old context, cancel pending rebuilds, build
 * the new list on the task runner and subscribe to the new context's region collection and range.
 * A region-collection change rebuilds the list under a new token and reapplies the current range.
 * A range change reselects the matching region, and the two commands write a chosen region back
 * into the range. Each side has its own cancellation synchronizer, so primary and datum rebuilds
 * are cancelled independently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.DataAccess;
using GalriRa.Persistence;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Input;
using Qualefen.Logging;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    public class PrimaryTimeRegionsViewModel : AnalysisBaseViewModel, IPrimaryTimeRegionsViewModel
    {
        /// <summary>
        /// Calling this constructor directly produces an obsolete warning carrying the message
        /// shown.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public PrimaryTimeRegionsViewModel(
            WeightedTimeRegionViewModelFactory weightedTimeRegionViewModelFactory,
            ICommandFactory commandFactory,
            ITaskRunner taskRunner,
            [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession,
            [ValidatedNotNull] Lazy<IDispatcher> dispatcher,
            [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory,
            [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
            : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
        {
            // The command factory is only checked, not stored; it is used just below to build the
            // two commands.
            commandFactory.ThrowIfNull(nameof(commandFactory));
            m_weightedTimeRegionViewModelFactory = weightedTimeRegionViewModelFactory.ThrowIfNull(nameof(weightedTimeRegionViewModelFactory));
            m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));

            // Two separate synchronizers, so cancelling work on the primary side never cancels
            // work on the datum side.
            m_datumCancellationSynchronizer = cancellationSynchronizerFactory.Invoke();
            m_primaryCancellationSynchronizer = cancellationSynchronizerFactory.Invoke();

            // Each command receives the weighted region picked in the view and routes it to the
            // matching internal handler.
            SelectedPrimaryTimeRegionChangedCommand = commandFactory.Create<IWeightedTimeRegion>(SelectedPrimaryTimeRegionChanged);
            SelectedDatumTimeRegionChangedCommand = commandFactory.Create<IWeightedTimeRegion>(SelectedDatumTimeRegionChanged);
        }

        /// <summary>
        /// m_disposed makes repeated calls detach and dispose only once, while base.Dispose still
        /// runs on every call; removing the range handlers stops the range objects from holding
        /// this instance through its delegates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_disposed)
            {
                m_disposed = true;

                if (m_primaryDataSpanRange is not null)
                {
                    m_primaryDataSpanRange.ValueChanged -= m_primaryDataSpanRange_ValueChanged;
                }
                if (m_datumDataSpanRange is not null)
                {
                    m_datumDataSpanRange.ValueChanged -= m_datumDataSpanRange_ValueChanged;
                }

                m_primaryCancellationSynchronizer.Dispose();
                m_datumCancellationSynchronizer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Receives the current contexts and removes the collection handlers, which Dispose(bool)
        /// does not touch.
        /// </summary>
        protected override void OnDispose(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum)
        {
            if (primary is not null)
            {
                primary.OutingDataProvider.PrimaryTimeRegions.ValueChanged -= PrimaryTimeRegions_ValueChanged;
            }
            if (datum is not null)
            {
                datum.OutingDataProvider.PrimaryTimeRegions.ValueChanged -= DatumTimeRegions_ValueChanged;
            }

            base.OnDispose(primary, datum);
        }

        /// <inheritdoc/>
        public IEnumerable<IWeightedTimeRegionViewModel> PrimaryTimeRegions
        {
            // Null until the first update; after that it holds either a built list or an empty
            // sequence, never null.
            get => m_primaryTimeRegions;
            private set => SetProperty(ref m_primaryTimeRegions, value);
        }

        /// <inheritdoc/>
        public IEnumerable<IWeightedTimeRegionViewModel> DatumTimeRegions
        {
            get => m_datumTimeRegions;
            private set => SetProperty(ref m_datumTimeRegions, value);
        }

        /// <inheritdoc/>
        public IWeightedTimeRegionViewModel? SelectedPrimaryTimeRegion
        {
            get => m_selectedPrimaryTimeRegion;
            set => SetProperty(ref m_selectedPrimaryTimeRegion, value);
        }

        /// <inheritdoc/>
        public IWeightedTimeRegionViewModel? SelectedDatumTimeRegion
        {
            get => m_selectedDatumTimeRegion;
            set => SetProperty(ref m_selectedDatumTimeRegion, value);
        }

        /// <inheritdoc/>
        public ICommand<IWeightedTimeRegion> SelectedPrimaryTimeRegionChangedCommand { get; }

        internal void SelectedPrimaryTimeRegionChanged(IWeightedTimeRegion weightedTimeRegion)
        {
            // Reads the field once so the null check and the write inside UpdateDataSpanRange use
            // the same instance; it is null when no primary context is attached, which makes the
            // command do nothing.
            INotifiableValue<ITimeRange>? range = m_primaryDataSpanRange;

            UpdateDataSpanRange(
                weightedTimeRegion,
                range);
        }

        /// <inheritdoc/>
        public ICommand<IWeightedTimeRegion> SelectedDatumTimeRegionChangedCommand { get; }

        internal void SelectedDatumTimeRegionChanged(IWeightedTimeRegion weightedTimeRegion)
        {
            INotifiableValue<ITimeRange>? range = m_datumDataSpanRange;

            UpdateDataSpanRange(
                weightedTimeRegion,
                range);
        }

        /// <summary>
        /// Null is passed as the old context because nothing is subscribed yet; primary is set up
        /// fully before datum starts.
        /// </summary>
        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken)
                .ConfigureAwait(false);

            await UpdatePrimaryAsync(null, primary, cancellationToken)
                .ConfigureAwait(false);

            await UpdateDatumAsync(null, datum, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Range handlers are removed, but the range fields keep their values, so Dispose removes
        /// them again later, which is harmless for events.
        /// </summary>
        protected override async ValueTask OnUninitializeAsync(IOutingDataSpanContext? primary, IOutingDataSpanContext? datum, CancellationToken cancellationToken)
        {
            await base.OnUninitializeAsync(primary, datum, cancellationToken)
                .ConfigureAwait(false);

            if (m_primaryDataSpanRange is not null)
            {
                m_primaryDataSpanRange.ValueChanged -= m_primaryDataSpanRange_ValueChanged;
            }
            if (m_datumDataSpanRange is not null)
            {
                m_datumDataSpanRange.ValueChanged -= m_datumDataSpanRange_ValueChanged;
            }

            if (primary is not null)
            {
                primary.OutingDataProvider.PrimaryTimeRegions.ValueChanged -= PrimaryTimeRegions_ValueChanged;
            }
            if (datum is not null)
            {
                datum.OutingDataProvider.PrimaryTimeRegions.ValueChanged -= DatumTimeRegions_ValueChanged;
            }

            // Cancelling after unsubscribing means no region-change event can start a fresh
            // rebuild after this cancel.
            await m_primaryCancellationSynchronizer.CancelAsync()
                .ConfigureAwait(false);

            await m_datumCancellationSynchronizer.CancelAsync()
                .ConfigureAwait(false);
        }

        protected override async ValueTask OnPrimaryChangedAsync(IOutingDataSpanContext? oldPrimary, IOutingDataSpanContext? newPrimary, CancellationToken cancellationToken)
        {
            await base.OnPrimaryChangedAsync(oldPrimary, newPrimary, cancellationToken)
                .ConfigureAwait(false);

            await UpdatePrimaryAsync(oldPrimary, newPrimary, cancellationToken)
                .ConfigureAwait(false);
        }

        protected override async ValueTask OnDatumChangedAsync(IOutingDataSpanContext? oldDatum, IOutingDataSpanContext? newDatum, CancellationToken cancellationToken)
        {
            await base.OnDatumChangedAsync(oldDatum, newDatum, cancellationToken)
                .ConfigureAwait(false);

            await UpdateDatumAsync(oldDatum, newDatum, cancellationToken)
                .ConfigureAwait(false);
        }

        private async Task UpdatePrimaryAsync(IOutingDataSpanContext? oldPrimary, IOutingDataSpanContext? newPrimary, CancellationToken cancellationToken)
        {
            // Setting the field to null makes the primary command a no-op until the new context's
            // range is attached below.
            if (m_primaryDataSpanRange is not null)
            {
                // unsubscribe from previous TimeRange
                m_primaryDataSpanRange.ValueChanged -= m_primaryDataSpanRange_ValueChanged;
                m_primaryDataSpanRange = null;
            }

            // unsubscribe from previous time regions
            if (oldPrimary is not null)
            {
                oldPrimary.OutingDataProvider.PrimaryTimeRegions.ValueChanged -= PrimaryTimeRegions_ValueChanged;
            }

            // Cancels rebuilds tracked by the primary synchronizer, so one started for the old
            // context returns early in UpdateTimeRegionsAsync instead of overwriting the new list.
            await m_primaryCancellationSynchronizer.CancelAsync()
                .ConfigureAwait(false);

            if (newPrimary is not null)
            {
                ITimeRegionCollection timeRegions = newPrimary.OutingDataProvider.PrimaryTimeRegions.Value;

                // This first build uses the caller's token rather than a synchronizer token; if it
                // is cancelled, the list becomes empty because CreateTimeRegionViewModelsAsync
                // swallows the cancellation.
                PrimaryTimeRegions = await CreateTimeRegionViewModelsAsync(
                    timeRegions,
                    cancellationToken)
                    .ConfigureAwait(false);

                m_primaryDataSpanRange = newPrimary.OutingDataSpan.Range;
                // Runs after the list is built so UpdateSelection can find a match; for example,
                // if the range is the second region's object, that view model becomes selected,
                // and otherwise the selection is cleared.
                PrimaryDataSpanRangeChanged(m_primaryDataSpanRange.Value);

                // register for time region updated
                newPrimary.OutingDataProvider.PrimaryTimeRegions.ValueChanged += PrimaryTimeRegions_ValueChanged;
                m_primaryDataSpanRange.ValueChanged += m_primaryDataSpanRange_ValueChanged;
            }
            else
            {
                // No context: the list is emptied and the selection cleared, and
                // m_primaryDataSpanRange stays null.
                PrimaryTimeRegions = Enumerable.Empty<IWeightedTimeRegionViewModel>();
                SelectedPrimaryTimeRegion = null;
            }
        }

        /// <summary>
        /// Same steps as UpdatePrimaryAsync, using the datum fields, handlers and synchronizer; the
        /// datum list is also read from the provider's PrimaryTimeRegions.
        /// </summary>
        private async Task UpdateDatumAsync(IOutingDataSpanContext? oldDatum, IOutingDataSpanContext? newDatum, CancellationToken cancellationToken)
        {
            if (m_datumDataSpanRange is not null)
            {
                // unsubscribe from previous TimeRange
                m_datumDataSpanRange.ValueChanged -= m_datumDataSpanRange_ValueChanged;
                m_datumDataSpanRange = null;
            }

            // unsubscribe from previous time regions
            if (oldDatum is not null)
            {
                oldDatum.OutingDataProvider.PrimaryTimeRegions.ValueChanged -= DatumTimeRegions_ValueChanged;
            }

            await m_datumCancellationSynchronizer.CancelAsync()
                .ConfigureAwait(false);

            if (newDatum is not null)
            {
                ITimeRegionCollection timeRegions = newDatum.OutingDataProvider.PrimaryTimeRegions.Value;

                DatumTimeRegions = await CreateTimeRegionViewModelsAsync(
                    timeRegions,
                    cancellationToken)
                    .ConfigureAwait(false);

                m_datumDataSpanRange = newDatum.OutingDataSpan.Range;
                DatumDataSpanRangeChanged(m_datumDataSpanRange.Value);

                // register for time region updated
                newDatum.OutingDataProvider.PrimaryTimeRegions.ValueChanged += DatumTimeRegions_ValueChanged;
                m_datumDataSpanRange.ValueChanged += m_datumDataSpanRange_ValueChanged;
            }
            else
            {
                DatumTimeRegions = Enumerable.Empty<IWeightedTimeRegionViewModel>();
                SelectedDatumTimeRegion = null;
            }
        }

        /// <summary>
        /// A null collection yields an empty sequence. Otherwise each region is wrapped on the task
        /// runner and flagged only when TryGetFastestLaps succeeded and the region is among the
        /// returned laps; with five regions and a fastest-laps result holding only the third, only
        /// the third view model gets true.
        /// </summary>
        private async Task<IEnumerable<IWeightedTimeRegionViewModel>> CreateTimeRegionViewModelsAsync(
            ITimeRegionCollection? timeRegions,
            CancellationToken cancellationToken)
        {
            IEnumerable<IWeightedTimeRegionViewModel> regions = Enumerable.Empty<IWeightedTimeRegionViewModel>();

            if (timeRegions is not null)
            {
                // Cancellation is swallowed, so the caller gets an empty sequence rather than an
                // exception; UpdateTimeRegionsAsync checks the token itself to avoid applying that
                // empty result.
                try
                {
                    regions = await m_taskRunner
                        .RunAsync(
                            () =>
                            {
                                (bool hasFastestLaps, IEnumerable<ITimeRegion> fastestLaps) = timeRegions.TryGetFastestLaps();

                                // Pre-sized by Count, and the list keeps the collection's
                                // enumeration order.
                                List<IWeightedTimeRegionViewModel> weightedTimeRegions = new List<IWeightedTimeRegionViewModel>(timeRegions.Count);

                                foreach (ITimeRegion timeRegion in timeRegions)
                                {
                                    // hasFastestLaps is tested first, so fastestLaps is never
                                    // enumerated when the lookup failed; Contains is a linear scan
                                    // for each region.
                                    weightedTimeRegions.Add(
                                        m_weightedTimeRegionViewModelFactory.Invoke(timeRegion, hasFastestLaps && fastestLaps.Contains(timeRegion)));
                                }
                                return weightedTimeRegions;
                            },
                            cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                }
            }
            return regions;
        }

        /// <summary>
        /// Declared async void as an event handler, so the raiser does not wait for the rebuild;
        /// m_primaryDataSpanRange is read when the event fires, not when the rebuild ends.
        /// </summary>
        private async void PrimaryTimeRegions_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRegionCollection?> e)
        {
            // A fresh token source for each change, taken from the primary synchronizer, so
            // UpdatePrimaryAsync and OnUninitializeAsync can cancel it.
            ICancellationTokenSource cancellationTokenSource = m_primaryCancellationSynchronizer.CancelAndCreate();

            await UpdateTimeRegionsAsync(
                e.NewValue,
                x => PrimaryTimeRegions = x,
                m_primaryDataSpanRange,
                PrimaryDataSpanRangeChanged,
                cancellationTokenSource)
                .ConfigureAwait(false);
        }

        private async void DatumTimeRegions_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRegionCollection?> e)
        {
            ICancellationTokenSource cancellationTokenSource = m_datumCancellationSynchronizer.CancelAndCreate();

            await UpdateTimeRegionsAsync(
                e.NewValue,
                x => DatumTimeRegions = x,
                m_datumDataSpanRange,
                DatumDataSpanRangeChanged,
                cancellationTokenSource)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// If the token was cancelled while building, the result is dropped and neither the list
        /// nor the selection changes. Otherwise the list is replaced and the current range is
        /// reapplied, because the rebuilt list holds new view model instances and the old selected
        /// instance is no longer in it.
        /// </summary>
        private async Task UpdateTimeRegionsAsync(
            ITimeRegionCollection? timeRegions,
            Action<IEnumerable<IWeightedTimeRegionViewModel>> setTimeRegions,
            INotifiableValue<ITimeRange>? dataSpanRange,
            Action<ITimeRange?> dataSpanRangeChanged,
            ICancellationTokenSource cancellationTokenSource)
        {
            IEnumerable<IWeightedTimeRegionViewModel> newRegions = await CreateTimeRegionViewModelsAsync(timeRegions, cancellationTokenSource.Token)
                .ConfigureAwait(false);

            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                return;
            }

            setTimeRegions.Invoke(newRegions);

            // A null range means no context was attached when the event fired, so the selection is
            // left untouched.
            if (dataSpanRange is not null)
            {
                dataSpanRangeChanged.Invoke(dataSpanRange.Value);
            }
        }

        private void PrimaryDataSpanRangeChanged(ITimeRange? range)
        {
            UpdateSelection(
                range,
                PrimaryTimeRegions,
                selected => SelectedPrimaryTimeRegion = selected);
        }

        private void DatumDataSpanRangeChanged(ITimeRange? range)
        {
            UpdateSelection(
                range,
                DatumTimeRegions,
                selected => SelectedDatumTimeRegion = selected);
        }

        /// <summary>
        /// The first region whose TimeRegion equals the range under == is selected; a null range or
        /// no match sets the selection to null. UpdateDataSpanRange stores the region object itself
        /// as the range, so a region picked through a command comes back here as that same object.
        /// </summary>
        private static void UpdateSelection(ITimeRange? range, IEnumerable<IWeightedTimeRegionViewModel> regions, Action<IWeightedTimeRegionViewModel?> setProperty)
        {
            IWeightedTimeRegionViewModel? selected = null;

            if(range != null)
            {
                selected = regions.FirstOrDefault(r => r.TimeRegion == range);
            }

            setProperty(selected);
        }

        /// <summary>
        /// Does nothing if either argument is null; the explicit cast throws InvalidCastException
        /// when the region object does not implement ITimeRange.
        /// </summary>
        private static void UpdateDataSpanRange(IWeightedTimeRegion? weightedTimeRegion, INotifiableValue<ITimeRange>? dataSpanRange)
        {
            if (dataSpanRange is not null && weightedTimeRegion is not null)
            {
                // ensure we know this is a time range - will throw an exception if invalid
                dataSpanRange.Value = (ITimeRange)weightedTimeRegion.TimeRegion;
            }
        }

        /// <summary>
        /// Handles range changes from outside as well as those written by the primary command,
        /// reselecting against the current primary list.
        /// </summary>
        private void m_primaryDataSpanRange_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRange?> eventArgs)
        {
            ITimeRange? range = eventArgs.NewValue;

            PrimaryDataSpanRangeChanged(range);
        }

        private void m_datumDataSpanRange_ValueChanged(object? sender, ValueChangedEventArgs<ITimeRange?> eventArgs)
        {
            ITimeRange? range = eventArgs.NewValue;

            DatumDataSpanRangeChanged(range);
        }

        /// <summary>
        /// This member is read-only.
        /// </summary>
        private readonly WeightedTimeRegionViewModelFactory m_weightedTimeRegionViewModelFactory;
        /// <summary>
        /// Runs the view model construction in CreateTimeRegionViewModelsAsync off the caller's
        /// thread.
        /// </summary>
        private readonly ITaskRunner m_taskRunner;
        private readonly ICancellationSynchronizer m_datumCancellationSynchronizer;
        private readonly ICancellationSynchronizer m_primaryCancellationSynchronizer;
        private IEnumerable<IWeightedTimeRegionViewModel>? m_primaryTimeRegions;
        private IWeightedTimeRegionViewModel? m_selectedPrimaryTimeRegion;
        /// <summary>
        /// Range of the attached primary context, or null when none; set in UpdatePrimaryAsync and
        /// read by the command and change handlers.
        /// </summary>
        private INotifiableValue<ITimeRange>? m_primaryDataSpanRange;
        private IEnumerable<IWeightedTimeRegionViewModel>? m_datumTimeRegions;
        private IWeightedTimeRegionViewModel? m_selectedDatumTimeRegion;
        /// <summary>
        /// Datum counterpart of m_primaryDataSpanRange, set in UpdateDatumAsync.
        /// </summary>
        private INotifiableValue<ITimeRange>? m_datumDataSpanRange;
        private bool m_disposed;
    }
}
