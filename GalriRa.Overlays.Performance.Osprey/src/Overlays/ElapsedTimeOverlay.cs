/*
 * Computes the time elapsed since the start of the drag run that contains the playback cursor. On
 * Connect, the start times from DragRunsHelper are turned into consecutive time ranges, and the
 * last range runs to the end of the outing. The overlay then follows the cursor's ValueChanged
 * event. For each cursor position, it finds the enclosing range, reusing the cached current range
 * when the cursor is still inside it. It then publishes the elapsed time through ElapsedTime,
 * which raises Updated only when the value changes. Disconnect and Dispose both detach the cursor
 * handler.
 */
using System;
using System.Linq;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class ElapsedTimeOverlay : OverlayBase, IElapsedTimeOverlay, IDisposable
    {
        internal const string s_performanceTimerEventGroupPrefix = "com.qualefen.event.performance.";
        
        /// <summary>
        /// Each range ends one tick before the next start, so two adjacent ranges do not share
        /// their boundary instant.
        /// </summary>
        private readonly TimeSpan m_epsilonTime = TimeSpan.FromTicks(1);
        
        private bool m_isDisposed;
        private TimeSpan? m_elapsedTime;
        private TimeRange[] m_dragRunTimeRanges;
        private TimeRange m_currentDragRunTimeRange;

        public bool ClearCanvasOnRender { get; set; } = true;

        public ElapsedTimeOverlay(bool readDatum)
            : base(OverlayTags.PerformanceTimerElapsedTime, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed == false)
            {
                if (disposing)
                {
                    // The flag is set only on the disposing path, so a call with false does
                    // nothing.
                    m_isDisposed = true;
                    var ctx = Context;
                    if (ctx != null)
                    {
                        ctx.Cursor.ValueChanged -= OverlayPlaybackContext_Cursor_ValueChanged;
                    }
                }
            }
        }

        public override void Connect([ValidatedNotNull] IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);

            // Ranges from a previous connection are discarded so they cannot be reused against a
            // new outing.
            m_dragRunTimeRanges = null;
            m_currentDragRunTimeRange = null;

            var ctx = Context;
            if (ctx != null)
            {
                var startTimes = DragRunsHelper.CalulateStartTimes(ctx).ToList();

                var count = startTimes.Count;
                if (count > 0)
                {
                    m_dragRunTimeRanges = new TimeRange[count];
                    for (var i = 0; i < count - 1; i++)
                    {
                        m_dragRunTimeRanges[i] = new TimeRange(startTimes[i], startTimes[i + 1] - m_epsilonTime);
                    }
                    // The final run has no following start, so its range extends to the outing
                    // duration.
                    m_dragRunTimeRanges[count - 1] = new TimeRange(startTimes[count - 1], Context.Outing.Duration);
                }

                // The value is computed for the current cursor before subscribing, so the overlay
                // has a value without waiting for the cursor to move.
                SetElapsedTime(ctx.Cursor.Value);

                ctx.Cursor.ValueChanged += OverlayPlaybackContext_Cursor_ValueChanged;
            }
        }

        public override void Disconnect()
        {
            var ctx = Context;
            if (ctx != null)
            {
                ctx.Cursor.ValueChanged -= OverlayPlaybackContext_Cursor_ValueChanged;
            }
            base.Disconnect();
        }

        public TimeSpan? ElapsedTime
        {
            get => m_elapsedTime;
            set
            {
                if (m_elapsedTime != value)
                {
                    m_elapsedTime = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        private void SetElapsedTime(TimeSpan cursorPosition)
        {
            var timeRange = m_currentDragRunTimeRange;
            // The linear search runs only when no range is cached or the cursor has left the
            // cached one.
            if (timeRange == null || !timeRange.IsWithinRange(cursorPosition))
            {
                TimeRange newTimeRange = null;
                if (m_dragRunTimeRanges != null)
                {
                    foreach (var t in m_dragRunTimeRanges)
                    {
                        // The cached range already failed the check above, so it is skipped.
                        if (t != m_currentDragRunTimeRange && t.IsWithinRange(cursorPosition))
                        {
                            newTimeRange = t;
                            break;
                        }
                    }
                }

                m_currentDragRunTimeRange = newTimeRange;
            }

            // Null means the outing has no drag runs. Zero means runs exist but the cursor is
            // outside all of them. For example, with starts at 10s and 50s and the cursor at 55s,
            // the range is [50s, duration] and the elapsed time is 5s. At 5s, the elapsed time is
            // zero.
            TimeSpan? elapsedTime = null;
            if (m_currentDragRunTimeRange != null)
            { // we are in a drag run
                elapsedTime = cursorPosition - m_currentDragRunTimeRange.Start;
            }
            else if (m_dragRunTimeRanges != null)
            { // we are between two drag runs
                elapsedTime = TimeSpan.Zero;
            }

            ElapsedTime = elapsedTime;
        }

        private void OverlayPlaybackContext_Cursor_ValueChanged(object sender, ValueChangedEventArgs<TimeSpan> e)
        {
            SetElapsedTime(e.NewValue);
        }
    }
}
