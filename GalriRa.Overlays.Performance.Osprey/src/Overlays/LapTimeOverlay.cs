/*
 * Publishes the current lap time and the previous lap's duration for the playback cursor. On
 * Connect, a background task asks the primary time region provider for the outing's regions and
 * keeps only laps. If that fails, the lap list is empty. The task subscribes to cursor changes
 * only if the same connection is still active. Each cursor move then recomputes both values by
 * finding the last lap that contains the cursor. A per-connection token guarded by
 * m_connectionLock stops a task that finishes after Disconnect, or after a newer Connect, from
 * subscribing a stale handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Providers;
using GalriRa.Overlays.Providers;
using GalriRa.Tags.Overlays;
using Qualefen;
using Qualefen.Logging;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class LapTimeOverlay : OverlayBase, ILapTimeOverlay
    {
        private readonly IPrimaryTimeRegionProvider m_primaryTimeRegionProvider;
        private readonly ITaskRunner m_taskRunner;
        private readonly Lazy<ILogger> m_logger;

        /// <summary>
        /// Backing field for PreviousLapTime. The connect task also writes it directly, which
        /// bypasses the Updated notification.
        /// </summary>
        private TimeSpan? m_lastLapTime;
        private TimeSpan? m_lapTime;
        /// <summary>
        /// Last cursor position handled. GetLapTime and GetPreviousLapTime search with this value,
        /// so it must be set before they run.
        /// </summary>
        private TimeSpan m_currentTime;
        private List<ITimeRegion> m_realLaps;
        /// <summary>
        /// Index of the last lap, or -1 when there are no laps. It is read only when the lap list
        /// is non-empty.
        /// </summary>
        private int m_indexMax;
        private readonly object m_connectionLock = new object();
        private object m_connection;

        public bool ClearCanvasOnRender { get; set; } = true;

        public LapTimeOverlay(IPrimaryTimeRegionProvider primaryTimeRegionProvider, ITaskRunner taskRunner, Lazy<ILogger> logger, bool readDatum)
            : base(OverlayTags.CurrentLapTime, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_primaryTimeRegionProvider = primaryTimeRegionProvider.ThrowIfNull(nameof(primaryTimeRegionProvider));
            m_taskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        public override void Connect(IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);

            var ctx = Context;

            if (ctx != null)
            {
                // A fresh token identifies this connection. Disconnect clears it and a later
                // Connect replaces it, which invalidates this task.
                var connection = new object();
                lock (m_connectionLock)
                {
                    m_connection = connection;
                }
                m_taskRunner.RunSilently(async () =>
                {
                    try
                    {
                        var primaryTimeRegions = await m_primaryTimeRegionProvider.CalculateAync(ctx.Outing).ConfigureAwait(false);
                        // The lap list is assigned before the handler is subscribed below, so
                        // SetTimers never sees it unset.
                        m_realLaps = primaryTimeRegions.Where(l => l.Type == TimeRegionType.Lap).ToList();
                    }
                    catch (Common.Providers.PrimaryTimeRegionProviderException)
                    {
                        m_logger.Value.Log(LogSeverity.Error, "Unable to calculate primary time regions, probably no track / unknown track on this outing.");
                        // An empty list keeps the later Count checks valid, and the overlay simply
                        // shows no lap times.
                        m_realLaps = new List<ITimeRegion>();
                    }
                    catch (Exception ex)
                    {
                        m_logger.Value.LogException(ex);
                        m_realLaps = new List<ITimeRegion>();
                    }
                    m_indexMax = m_realLaps.Count - 1;
                    if (m_realLaps.Count > 0)
                    {
                        // Uses m_currentTime as last handled, which is its default zero if the
                        // cursor has not moved yet.
                        m_lastLapTime = GetPreviousLapTime();
                    }
                    lock (m_connectionLock)
                    {
                        // The check and subscription happen under the same lock Disconnect uses.
                        // This way, clearing the token and unsubscribing cannot interleave with
                        // subscribing.
                        if (m_connection == connection)
                        {
                            ctx.Cursor.ValueChanged += OverlayPlaybackContext_Cursor_ValueChanged;
                        }
                    }
                });
            }
        }

        public override void Disconnect()
        {
            var ctx = Context;
            lock (m_connectionLock)
            {
                // Clearing the token stops a pending connect task from subscribing afterwards.
                m_connection = null;
                if (ctx != null)
                {
                    ctx.Cursor.ValueChanged -= OverlayPlaybackContext_Cursor_ValueChanged;
                }
            }
            base.Disconnect();
        }

        public TimeSpan? LapTime
        {
            get => m_lapTime;
            set
            {
                if (m_lapTime != value)
                {
                    m_lapTime = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        public TimeSpan? PreviousLapTime
        {
            get => m_lastLapTime;
            set
            {
                if (m_lastLapTime != value)
                {
                    m_lastLapTime = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        private void OverlayPlaybackContext_Cursor_ValueChanged(object sender, ValueChangedEventArgs<TimeSpan> e)
        {
            SetTimers(e.NewValue);
        }

        private void SetTimers(TimeSpan cursorPosition)
        {
            // A repeated position is ignored, so the lap searches do not rerun needlessly.
            if (cursorPosition != m_currentTime)
            {
                m_currentTime = cursorPosition;

                // Without laps, both values keep whatever they last held.
                if (m_realLaps.Count > 0)
                {
                    PreviousLapTime = GetPreviousLapTime();
                    LapTime = GetLapTime(cursorPosition);
                }
            }
        }

        private TimeSpan GetLapTime(TimeSpan cursorPosition)
        {
            // FindLastIndex favours the later lap when the cursor sits on a shared boundary. For
            // example, with laps [10s,70s] and [70s,130s], a cursor at 70s falls in the second lap
            // and the lap time is 0. At 100s the lap time is 30s.
            var index = m_realLaps.FindLastIndex(timeRegion => m_currentTime >= timeRegion.Start && m_currentTime <= timeRegion.End);
            if (index >= 0) // Currently is real lap
            {
                return cursorPosition.Subtract(m_realLaps[index].Start);
            }

            if (m_currentTime > m_realLaps[m_indexMax].End)
            {
                // After the last lap, the time counts from that lap's end. A cursor at 140s in the
                // example gives 10s.
                return cursorPosition.Subtract(m_realLaps[m_indexMax].End);
            }

            // Before the first lap, the cursor position itself is returned as the lap time.
            return cursorPosition;
        }

        private TimeSpan? GetPreviousLapTime()
        {
            var index = m_realLaps.FindLastIndex(timeRegion => m_currentTime >= timeRegion.Start && m_currentTime <= timeRegion.End);
            if (index == 0) // This is the first lap 
            {
                // The first lap has no predecessor.
                return null;
            }
            if (index > 0) // Currently is real lap
            {
                return m_realLaps[index - 1].Duration;
            }

            if (m_currentTime > m_realLaps[m_indexMax].End)
            {
                // After the last lap, the previous lap is the last one. In the example it lasts
                // 60s, which is the same value shown during the second lap.
                return m_realLaps[m_indexMax].Duration;
            }

            // Before the first lap, there is no previous lap.
            return null;
        }
    }
}
