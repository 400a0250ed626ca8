/*
 * Keeps the cursors and secondary time region sub-ranges of a datum span and a collection of
 * comparison spans in step with a primary span, which is a notifiable value built by a factory
 * from the comparison collection and index 0. Change events from the datum span, the primary span,
 * the collection and the domain type all end in PropagateCursorChange. That method maps the cursor
 * by time offset at once, or queues a distance-based mapping on a task runner under a cancellation
 * token. Sub-range changes look up a region name on the primary span and apply the same-named
 * region to every other span. Handlers attach in the constructor, follow replaced span values, and
 * are detached in Dispose.
 */
namespace GalriRa.AnalysisEngine
{
    using GalriRa.AnalysisEngine.Providers.Outing;
    using Qualefen;
    using Qualefen.Collections;
    using Qualefen.Data;
    using Qualefen.Threading;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Pushes the primary span's cursor and sub-range out to every span returned by MappedSpans,
    /// and chooses the mapping strategy from the current DomainType value.
    /// </summary>
    public class ComparisonSynchronizer : IComparisonSynchronizer
    {
        /// <summary>
        /// Set on the first disposing call so that later Dispose calls do not try to detach
        /// handlers a second time.
        /// </summary>
        private bool m_isDisposed;
        private readonly IReadOnlyNotifiableValue<IOutingDataSpan> m_datumSpan;
        private readonly IReadOnlyObservableCollection<IOutingDataSpan> m_comparisonSpans;
        /// <summary>
        /// Its Value is the span all others follow, and MappedSpans excludes it; its handlers move
        /// whenever that Value is replaced.
        /// </summary>
        private readonly INotifiableValue<IOutingDataSpan> m_primarySpan;
        private readonly INotifiableValue<DomainType> m_domainType;
        /// <summary>
        /// Guards background distance-mode propagation: the cancelling triggers replace its token
        /// source, while the other triggers reuse the current one.
        /// </summary>
        private readonly ICancellationSynchronizer m_distanceModeCancellationSynchronizer;
        /// <summary>
        /// Shared by the sub-range handler and the datum range handler, so a new run of either
        /// cancels an unfinished run of the other.
        /// </summary>
        private readonly ICancellationSynchronizer m_spanCancellationSynchronizer;
        /// <summary>
        /// Resolved only when a distance-domain propagation is first scheduled.
        /// </summary>
        private readonly Lazy<ITaskRunner> m_taskRunner;

        [Obsolete("Instantiate via Autofac")]
        public ComparisonSynchronizer(
            IReadOnlyNotifiableValue<IOutingDataSpan> datumSpan,
            IReadOnlyObservableCollection<IOutingDataSpan> comparisonSpans,
            INotifiableValue<DomainType> domainType,
            NotifiableComparisonOutingValueFactory notifiableComparisonOutingValueFactory,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
            Lazy<ITaskRunner> taskRunner
        )
        {
            if (notifiableComparisonOutingValueFactory is null)
                throw new ArgumentNullException(nameof(notifiableComparisonOutingValueFactory));
            if (cancellationSynchronizerFactory is null)
                throw new ArgumentNullException(nameof(cancellationSynchronizerFactory));

            m_datumSpan = datumSpan ?? throw new ArgumentNullException(nameof(datumSpan));
            m_comparisonSpans = comparisonSpans ?? throw new ArgumentNullException(nameof(comparisonSpans));
            // The primary value is created before any subscription below, because the constructor
            // reads its Value and hooks its events.
            m_primarySpan = notifiableComparisonOutingValueFactory(comparisonSpans, 0);
            m_domainType = domainType ?? throw new ArgumentNullException(nameof(domainType));
            m_distanceModeCancellationSynchronizer = cancellationSynchronizerFactory();
            m_spanCancellationSynchronizer = cancellationSynchronizerFactory();
            m_taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));

            // Holds the datum span's current value in spite of its name; the datum span has only
            // its range change handler attached, not its cursor or sub-range handlers.
            var primarySpan = m_datumSpan.Value;
            m_datumSpan.ValueChanged += m_datumSpan_ValueChanged;
            if (primarySpan != null)
                primarySpan.Range.ValueChanged += m_datumSpan_RangeChanged;

            m_primarySpan.ValueChanged += m_primarySpan_ValueChanged;

            m_comparisonSpans.CollectionChanged += m_comparisonSpans_CollectionChanged;

            m_domainType.ValueChanged += m_domainType_ValueChanged;

            // Holds the primary span's current value; the four handlers attached here are the same
            // ones that m_primarySpan_ValueChanged moves and Dispose removes.
            var datumSpan_ = m_primarySpan.Value;
            if (datumSpan_ != null)
            {
                datumSpan_.Range.ValueChanged += m_primarySpan_RangeChanged;
                datumSpan_.CursorChanged += m_primarySpan_CursorChanged;
                datumSpan_.SubRange.ValueChanged += m_primarySpan_SubRangeChanged;
                datumSpan_.ChannelDataDomain.ValueChanged += m_primarySpan_ChannelDataDomainChanged;
            }

            // Propagate the initial state.
            PropagateCursorChange(cancelOngoing: false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only detaches event handlers; a call with disposing false does nothing, and async work
        /// that is already running is not cancelled.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the subscriptions are released, including the datum span's range handler.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                m_datumSpan.ValueChanged -= m_datumSpan_ValueChanged;
                // The handler moves with every datum value change, so the current Value is the
                // only datum span that still holds it.
                if (m_datumSpan.Value != null)
                    m_datumSpan.Value.Range.ValueChanged -= m_datumSpan_RangeChanged;
                m_primarySpan.ValueChanged -= m_primarySpan_ValueChanged;
                m_comparisonSpans.CollectionChanged -= m_comparisonSpans_CollectionChanged;
                m_domainType.ValueChanged -= m_domainType_ValueChanged;
                if (m_primarySpan.Value != null)
                {
                    m_primarySpan.Value.Range.ValueChanged -= m_primarySpan_RangeChanged;
                    m_primarySpan.Value.CursorChanged -= m_primarySpan_CursorChanged;
                    m_primarySpan.Value.SubRange.ValueChanged -= m_primarySpan_SubRangeChanged;
                    m_primarySpan.Value.ChannelDataDomain.ValueChanged -= m_primarySpan_ChannelDataDomainChanged;
                }
            }
        }

        /// <summary>
        /// Evaluated lazily on each use; callers take ToArray before awaiting so the loop is not
        /// affected by later collection changes. Example: comparisons [A, B, C] with primary A and
        /// datum D give B, C, D; with no datum span the trailing null is dropped.
        /// </summary>
        private IEnumerable<IOutingDataSpan> MappedSpans => m_comparisonSpans
            .Where(s => s != m_primarySpan.Value)
            .Append(m_datumSpan.Value)
            .Where(s => s != null);

        private void m_domainType_ValueChanged(object sender, ValueChangedEventArgs<DomainType> e)
        {
            PropagateCursorChange(cancelOngoing: true);
        }

        private void m_comparisonSpans_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e
        )
        {
            // Remove, Move and Reset do not propagate, since the remaining spans already hold
            // synced cursors.
            if (e.Action == NotifyCollectionChangedAction.Add |
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                PropagateCursorChange(cancelOngoing: false);
            }
        }

        /// <summary>
        /// Moves all four primary-span handlers from the old span to the new one; a cancelling
        /// propagation runs only when a new span exists.
        /// </summary>
        private void m_primarySpan_ValueChanged(object sender, ValueChangedEventArgs<IOutingDataSpan> e)
        {
            if (e.OldValue != null)
            {
                e.OldValue.Range.ValueChanged -= m_primarySpan_RangeChanged;
                e.OldValue.CursorChanged -= m_primarySpan_CursorChanged;
                e.OldValue.SubRange.ValueChanged -= m_primarySpan_SubRangeChanged;
                e.OldValue.ChannelDataDomain.ValueChanged -= m_primarySpan_ChannelDataDomainChanged;
            }
            if (e.NewValue != null)
            {
                e.NewValue.Range.ValueChanged += m_primarySpan_RangeChanged;
                e.NewValue.CursorChanged += m_primarySpan_CursorChanged;
                e.NewValue.SubRange.ValueChanged += m_primarySpan_SubRangeChanged;
                e.NewValue.ChannelDataDomain.ValueChanged += m_primarySpan_ChannelDataDomainChanged;
                PropagateCursorChange(cancelOngoing: true);
            }
        }

        /// <summary>
        /// Returns the display name of the secondary region that contains the primary sub-range's
        /// start, with regions queried over the primary's full range; returns null when there is no
        /// primary span, no sub-range or no matching region.
        /// </summary>
        private async ValueTask<string?> GetCurrentSecondaryTimeRegionNameAsync(
            CancellationToken cancellationToken = default(CancellationToken)
        )
        {
            string? regionName = null;
            var primarySubRange = m_primarySpan.Value?.SubRange.Value;
            if (primarySubRange != null)
            {
                var mappedRegions = await m_primarySpan
                    .Value
                    .OutingDataProvider
                    .GetSecondaryTimeRegionsAsync(m_primarySpan.Value.Range.Value, cancellationToken)
                    .ConfigureAwait(false);
                regionName = mappedRegions.GetTimeRegionAt(primarySubRange.Start)?.DisplayName;
            }
            return regionName;
        }

        /// <summary>
        /// Matches by display name only and takes the first match; when no region has that name,
        /// the span's sub-range is set to the default value, which clears it.
        /// </summary>
        private static async ValueTask UpdateSecondaryTimeRegionAsync(
            IOutingDataSpan span,
            string timeRegionName,
            CancellationToken cancellationToken = default
        )
        {
            var mappedRegions = await span
                .OutingDataProvider
                .GetSecondaryTimeRegionsAsync(span.Range.Value, cancellationToken)
                .ConfigureAwait(false);
            var mappedTimeRegion = mappedRegions.FirstOrDefault(r => r.DisplayName == timeRegionName);
            span.SubRange.Value = mappedTimeRegion;
        }

        /// <summary>
        /// This is an async void event handler, so every path must end inside the try block. A
        /// newer sub-range change cancels this run, and that cancellation is swallowed; spans
        /// already updated before the cancel keep their new region.
        /// </summary>
        private async void m_primarySpan_SubRangeChanged(
            object sender,
            ValueChangedEventArgs<ITimeRange> e
        )
        {
            var cts = await m_spanCancellationSynchronizer
                .CancelAndCreateAsync()
                .ConfigureAwait(false);

            try
            {
                var primarySpanSecondaryTimeRegionName = await GetCurrentSecondaryTimeRegionNameAsync(cts.Token).ConfigureAwait(false);
                if (primarySpanSecondaryTimeRegionName != null)
                {
                    // The primary span is not in MappedSpans, so setting sub-ranges here does not
                    // raise this handler again.
                    foreach (var span in MappedSpans.ToArray())
                    {
                        cts.Token.ThrowIfCancellationRequested();

                        await UpdateSecondaryTimeRegionAsync(
                            span,
                            primarySpanSecondaryTimeRegionName,
                            cts.Token
                        ).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void m_primarySpan_ChannelDataDomainChanged(
            object sender,
            ValueChangedEventArgs<IChannelDataDomain> e
        )
        {
            PropagateCursorChange(cancelOngoing: true);
        }

        /// <summary>
        /// Refreshes the datum span's region, because its new range may map the primary's region
        /// name to a different sub-range, and then realigns cursors.
        /// </summary>
        private async void m_datumSpan_RangeChanged(
            object sender,
            ValueChangedEventArgs<ITimeRange> e
        )
        {
            var cts = await m_spanCancellationSynchronizer
                .CancelAndCreateAsync()
                .ConfigureAwait(false);

            try
            {
                // When the datum span range changes, it's primary region name (if any) could change.
                var datumSpan = m_datumSpan.Value!;
                var primarySpanSecondaryTimeRegionName = await GetCurrentSecondaryTimeRegionNameAsync(cts.Token).ConfigureAwait(false);
                if (primarySpanSecondaryTimeRegionName != null)
                {
                    // Uses a default token, so once the region lookup has finished this update
                    // can't be cancelled part way through.
                    await UpdateSecondaryTimeRegionAsync(
                        datumSpan,
                        primarySpanSecondaryTimeRegionName,
                        default(CancellationToken)
                    ).ConfigureAwait(false);
                }

                // Does not cancel: a distance run that is already in progress keeps going with the
                // current token.
                PropagateCursorChange(cancelOngoing: false);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Cursor moves reuse the current token, so frequent cursor changes do not cancel a
        /// distance mapping that is already running.
        /// </summary>
        private void m_primarySpan_CursorChanged(object sender, TimeSpan e)
        {
            PropagateCursorChange(cancelOngoing: false);
        }

        private void m_primarySpan_RangeChanged(object sender, ValueChangedEventArgs<ITimeRange> e)
        {
            // A new primary range invalidates any offset that was computed against the old range,
            // so the ongoing distance run is cancelled.
            PropagateCursorChange(cancelOngoing: true);
        }

        private void m_datumSpan_ValueChanged(
            object sender,
            ValueChangedEventArgs<IOutingDataSpan> e
        )
        {
            if (e.OldValue != null)
            {
                e.OldValue.Range.ValueChanged -= m_datumSpan_RangeChanged;
            }
            if (e.NewValue != null)
            {
                e.NewValue.Range.ValueChanged += m_datumSpan_RangeChanged;
                PropagateCursorChange(cancelOngoing: false);
            }
        }

        /// <summary>
        /// Captures the token source at call time. With cancelOngoing true, earlier distance runs
        /// are cancelled and a fresh source is created. With false, the new run shares the current
        /// source and runs alongside earlier ones.
        /// </summary>
        private void PropagateCursorChange(bool cancelOngoing = false)
        {
            var cts = cancelOngoing
                ? m_distanceModeCancellationSynchronizer.CancelAndCreate()
                : m_distanceModeCancellationSynchronizer.CancellationTokenSource;

            switch (m_domainType.Value)
            {
                // The time mapping runs synchronously on the calling thread and ignores the token.
                case DomainType.Time:
                    PropagateCursorChangeTime();
                    break;
                case DomainType.Distance:
                    m_taskRunner.Value.RunSilently(
                        () => PropagateCursorChangeDistance(cts.Token),
                        cts.Token
                    );
                    break;
                // Debug.Fail reports only in debug builds; in other builds an unknown domain
                // propagates nothing.
                default:
                    Debug.Fail("Unknown DomainType");
                    break;
            }
        }

        /// <summary>
        /// Converts the primary cursor into a distance from the start of its channel data domain,
        /// then finds the timestamp at that same distance in each mapped span's domain. Example:
        /// primary domain minimum 100 and value 350 at the cursor give an offset of 250. A span
        /// whose domain minimum is 40 is queried at 290; if that maps to 12 s but the span's range
        /// is 0–10 s, its cursor becomes 10 s.
        /// </summary>
        private async Task PropagateCursorChangeDistance(
            CancellationToken cancellationToken = default(CancellationToken)
        )
        {
            try
            {
                var primarySpan = m_primarySpan.Value;
                bool markAllMappedSpansSyncStateInvalid = false;
                if (primarySpan != null && primarySpan.HasChannelDataDomain)
                {
                    var primarySpanDataDomain = primarySpan.ChannelDataDomain.Value!;
                    var primarySpanDomainValue = await primarySpanDataDomain
                        .GetDomainValueAtAsync(primarySpan.Cursor, cancellationToken)
                        .ConfigureAwait(false);

                    // A NaN value means the cursor has no usable domain value, so no span can be
                    // aligned and every mapped span is marked invalid.
                    if (!double.IsNaN(primarySpanDomainValue))
                    {
                        var offsetIntoRange = primarySpanDomainValue - primarySpanDataDomain.Range.Value!.Minimum;
                        foreach (var span in MappedSpans.ToArray())
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            bool syncSucceeded = false;
                            if (span.HasChannelDataDomain)
                            {
                                var spanDataDomain = span.ChannelDataDomain.Value!;
                                var (foundTime, mappedTime) = await spanDataDomain
                                    .TryGetTimestampForAsync(
                                        spanDataDomain.Range.Value!.Minimum + offsetIntoRange,
                                        cancellationToken
                                    )
                                    .ConfigureAwait(false);

                                if (foundTime)
                                {
                                    var clampedMappedTime = Qualefen.Data.Math.Clamp(
                                        mappedTime,
                                        span.Range.Value.Start,
                                        span.Range.Value.End
                                    );
                                    span.SyncCursor(clampedMappedTime);
                                    syncSucceeded = true;
                                }
                            }

                            // Spans that have no channel data domain, or no timestamp at the
                            // mapped distance, are flagged instead of keeping a stale cursor.
                            if (!syncSucceeded)
                            {
                                span.MarkCursorSyncStateInvalid();
                            }
                        }
                    }
                    else
                    {
                        markAllMappedSpansSyncStateInvalid = true;
                    }
                }
                else
                {
                    markAllMappedSpansSyncStateInvalid = true;
                }

                // Covers both a missing primary span or domain and a NaN domain value; the token
                // is checked between spans so that a cancel stops the marking.
                if (markAllMappedSpansSyncStateInvalid)
                {
                    foreach (var span in MappedSpans.ToArray())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        span.MarkCursorSyncStateInvalid();
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Keeps each span's cursor at the same time offset from its range start as the primary's
        /// cursor. Example: primary range 10–70 s with cursor 25 s gives an offset of 15 s; a span
        /// with range 100–105 s gets 115 s, which is clamped to 105 s. When there is no primary
        /// span, nothing changes.
        /// </summary>
        private void PropagateCursorChangeTime()
        {
            var primarySpan = m_primarySpan.Value;
            if (primarySpan != null)
            {
                var offsetIntoRange = primarySpan.Cursor - primarySpan.Range.Value!.Start;
                foreach (var span in MappedSpans.ToArray())
                {
                    var mappedCursor = Qualefen.Data.Math.Clamp(
                        span.Range.Value!.Start + offsetIntoRange,
                        span.Range.Value.Start,
                        span.Range.Value.End
                    );
                    span.SyncCursor(mappedCursor);
                }
            }
        }
    }
}
