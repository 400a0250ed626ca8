/*
 * Splits a playback outing into consecutive drag runs, one per start time from DragRunsHelper, and
 * records in each run the fastest region between start-tag and end-tag events that begins inside
 * it. Connect builds the run array from the context and then subscribes to the cursor. Each cursor
 * change selects the run containing the new time and publishes it as CurrentDragRun, which calls
 * OnUpdated only when the run changes. Dispose detaches the cursor handler again.
 */
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class PerformanceTimerOverlay : OverlayBase, IPerformanceTimerOverlay
    {
        private readonly string m_startTag;
        private readonly string m_endTag;
        private readonly IEventTimeRegionCalculator m_eventTimeRegionCalculator;
        bool m_isDisposed = false;

        public bool ClearCanvasOnRender { get; set; } = true;

        /// <summary>
        /// One tick is subtracted from each run's end so that a run's end never equals the next
        /// run's start.
        /// </summary>
        private readonly TimeSpan m_epsilonTime = TimeSpan.FromTicks(1);

        // Drag run storage
        private DragRun[]? m_dragRuns = null;
        private DragRun? m_currentDragRun = null;

        public PerformanceTimerOverlay(
            OverlayTag overlayTag,
            string startTag,
            string endTag,
            double startValue,
            double endValue,
            UnitTag unit,
            bool readDatum,
            IEventTimeRegionCalculator eventTimeRegionCalculator)
            : base(overlayTag, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_startTag = startTag.ThrowIfNull(nameof(startTag));
            m_endTag = endTag.ThrowIfNull(nameof(endTag));
            m_eventTimeRegionCalculator = eventTimeRegionCalculator.ThrowIfNull(nameof(eventTimeRegionCalculator));
            StartValue = startValue;
            EndValue = endValue;
            Unit = unit;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs at most once, and only on the explicit Dispose path; a second call or disposing
            // false does nothing.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                IOverlayPlaybackContext? context = Context;
                if (context != null)
                {
                    context.Cursor.ValueChanged -= Cursor_ValueChanged;
                }
            }
        }

        public override void Connect([ValidatedNotNull] IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);
            // Reset first so a reconnect keeps no runs or current run from an earlier context;
            // clearing CurrentDragRun may itself call OnUpdated.
            m_dragRuns = null;
            CurrentDragRun = null;

            if (Context is not null)
            {
                // We need to calculate our runs
                IEnumerable<TimeSpan> times = DragRunsHelper.CalulateStartTimes(Context);
                List<TimeSpan> dragStarts = times.ToList();
                int dragStartsLength = dragStarts.Count;

                if (dragStartsLength > 0)
                {
                    m_dragRuns = new DragRun[dragStartsLength];
                    // Every run but the last ends one tick before the next start. For example,
                    // starts of 0s, 10s and 25s in a 40s outing give [0s, 10s−1 tick], [10s, 25s−1
                    // tick] and [25s, 40s].
                    for (int i = 0; i < dragStartsLength - 1; i++)
                    {
                        m_dragRuns[i] = new DragRun(
                            new TimeRange(dragStarts[i], dragStarts[i + 1] - m_epsilonTime));
                    }

                    {
                        m_dragRuns[dragStartsLength - 1] = new DragRun(
                            new TimeRange(dragStarts[dragStartsLength - 1], Context.Outing.Duration));
                    }

                    IEventGroups eventGroups = Context.Outing.EventGroups;
                    (bool startSuccess, IEventGroup? startGroup) = eventGroups.TryGet(m_startTag);
                    if (!startSuccess)
                    {
                        // Returning here leaves the runs without durations and also skips the
                        // cursor subscription below, so CurrentDragRun stays null.
                        return;
                    }
                    (bool endSuccess, IEventGroup? endGroup) = eventGroups.TryGet(m_endTag);
                    if (!endSuccess)
                    {
                        return;
                    }
                    // Each region pairs a start event with an end event by timestamp; its
                    // regionTime becomes the run's Duration.
                    var regions = m_eventTimeRegionCalculator
                        .GetRegions(startGroup!.Events, endGroup!.Events, evt => evt.Timestamp)
                        .ToList();
                    foreach (var region in regions)
                    {
                        for (int i = 0; i < dragStartsLength; i++)
                        {
                            // A region belongs to the run that contains its start event's
                            // timestamp, whatever run its end falls in.
                            if (m_dragRuns[i].RunTimeRange.IsWithinRange(region.startEvent.Timestamp))
                            {
                                // A region no shorter than the recorded one is not stored, so each
                                // run keeps its minimum. Regions of 8s then 6s leave a Duration of
                                // 6s, and so do 6s then 8s.
                                if (m_dragRuns[i].Duration != null
                                    && region.regionTime >= m_dragRuns[i].Duration)
                                {
                                    // If we already have a faster drag run, don't bother updating this
                                    continue;
                                }

                                // The run is replaced by a modified copy, keeping its time range
                                // and setting the end timestamp and duration.
                                m_dragRuns[i] = m_dragRuns[i] with
                                {
                                    LastCompletedEvent = region.endEvent.Timestamp,
                                    Duration = region.regionTime
                                };
                                break;
                            }
                        }
                    }
                }
                {
                    // Subscribed even when there are no start times; in that case every cursor
                    // change sets CurrentDragRun to null.
                    IReadOnlyNotifiableValue<TimeSpan>? timeTag = Context.Cursor;
                    if (timeTag != null)
                    {
                        timeTag.ValueChanged += Cursor_ValueChanged;
                    }
                }
            }
        }

        public DragRun? CurrentDragRun
        {
            get
            {
                return m_currentDragRun;
            }
            private set
            {
                // Runs are compared by value, so assigning an equal run does not call OnUpdated.
                if (m_currentDragRun != value)
                {
                    m_currentDragRun = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public double StartValue { get; }

        public double EndValue { get; }

        public UnitTag Unit { get; }

        private void Cursor_ValueChanged(object? sender, ValueChangedEventArgs<TimeSpan> e)
        {
            TimeSpan newTime = e.NewValue;
            // While the cursor stays inside the current run no search is made; a null current run
            // always triggers a search.
            if (CurrentDragRun?.RunTimeRange.IsWithinRange(newTime) != true)
            {
                DragRun? newRun = null;
                if (m_dragRuns is not null)
                {
                    foreach (var dragRun in m_dragRuns)
                    {
                        // The first other run containing the time wins; if none matches,
                        // CurrentDragRun becomes null.
                        if (CurrentDragRun != dragRun
                            && dragRun.RunTimeRange.IsWithinRange(newTime))
                        {
                            newRun = dragRun;
                            break;
                        }
                    }
                }

                CurrentDragRun = newRun;
            }
        }
    }
}
