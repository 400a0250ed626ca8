/*
 * Stacks individual timer renderings into one vertical column on a shared canvas. The total design
 * height is recomputed only when the number of current overlays changes. The scale is then chosen
 * so that height plus a 2-unit border fits the clip height. Timers are drawn in order of their
 * drag run's last completed event. Each shown timer gets its own clipped slot and is rendered by
 * the injected single-timer renderer.
 */
#region Using Directives

using System.Linq;

using Qualefen.Extensions;

using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;

#endregion

namespace GalriRa.Overlays.Performance.Osprey.Renderers
{
    /// <summary>
    /// Render a column of performance timers
    /// </summary>
    public abstract class PerformanceTimersOverlayRendererBase : OverlayRendererBase<IPerformanceTimersOverlay>
    {
        #region Private Members

        /// <summary>
        /// Renders one timer into the clipped slot it is given.
        /// </summary>
        private readonly IOverlayRenderer<IPerformanceTimerOverlay> m_performanceTimerOverlayRenderer;
        private readonly float m_singleTimerHeight;
        private readonly float m_timersSpacing;

        private float m_height;
        /// <summary>
        /// Starts at 0 with the height at 0, so the height stays 0 until the overlay count first
        /// differs.
        /// </summary>
        private float m_overlayTimersCount;

        private const float s_borderWidth = 2f;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceTimersOverlayRendererBase"/> class.
        /// </summary>
        /// <param name="performanceTimerOverlayRenderer">
        /// The performance timer overlay renderer.
        /// </param>
        /// <param name="singleTimerHeight">
        /// The height that an individual timer will occupy.
        /// </param>
        /// <param name="timersSpacing">
        /// The spacing between timers.
        /// </param>
        protected PerformanceTimersOverlayRendererBase(
            IOverlayRenderer<IPerformanceTimerOverlay> performanceTimerOverlayRenderer,
            float singleTimerHeight,
            float timersSpacing)
        {
            m_performanceTimerOverlayRenderer = ThrowHelper.ThrowIfNull(performanceTimerOverlayRenderer, nameof(performanceTimerOverlayRenderer));

            m_singleTimerHeight = singleTimerHeight;
            m_timersSpacing = timersSpacing;

            m_height = 0;
        }

        #endregion

        #region OverlayRendererBase Member Overrides

        protected override void RenderOverlay(IPerformanceTimersOverlay overlay, ICanvas canvas)
        {
            ThrowHelper.ThrowIfNull(overlay, nameof(overlay));
            ThrowHelper.ThrowIfNull(canvas, nameof(canvas));

            if (overlay.CurrentOverlays.Count != m_overlayTimersCount)
            {
                m_overlayTimersCount = overlay.CurrentOverlays.Count;
                // Timer heights plus gaps between them. For example, 3 timers of 30 with spacing 5
                // give 90 + 10 = 100.
                m_height = m_singleTimerHeight * m_overlayTimersCount
                     + (m_timersSpacing * (m_overlayTimersCount - 1));
            }

            var deviceBounds = (System.Drawing.RectangleF)canvas.GetDeviceClipBounds();
            // For example, a clip 204 high with a height of 100 gives 204 / 102 = 2.
            var scale = deviceBounds.Height / (m_height + s_borderWidth);

            DrawTimers(overlay, canvas, deviceBounds, scale);
        }

        #endregion

        #region Private Methods

        private void DrawTimers(
            IPerformanceTimersOverlay overlay,
            ICanvas canvas,
            System.Drawing.RectangleF bounds,
            float scale)
        {
            // Timers with no drag run get a null sort key; the filter below never draws them.
            var orderedOverlays = overlay
                .CurrentOverlays
                .OrderBy(o => o.CurrentDragRun?.LastCompletedEvent)
                .ToList();

            // Advances only for drawn timers, so skipped timers leave no gap in the column.
            var currentY = 0f;
            var scaledTimerHeight = m_singleTimerHeight * scale;

            foreach (var timer in orderedOverlays)
            {
                // Drawn only when the drag run has a non-null, non-zero duration and its last
                // completed event is not after the overlay's current time.
                if (timer.CurrentDragRun is { Duration: { } duration } dragRun
                    && duration != System.TimeSpan.Zero
                    && overlay.CurrentTime >= dragRun.LastCompletedEvent)
                {
                    timer.ClearCanvasOnRender = false;

                    // The y offset is truncated to whole device units while the height stays
                    // fractional. With scale 2, the second slot (currentY 35 for height 30 and
                    // spacing 5) starts 70 below the clip top.
                    var timerBounds = new System.Drawing.RectangleF(
                        bounds.X,
                        bounds.Y + (int)(currentY * scale),
                        bounds.Width,
                        scaledTimerHeight);

                    // Save, clip and Restore confine the timer renderer to its slot and then
                    // remove the clip before the next timer.
                    canvas.Save();
                    canvas.ClipRect(timerBounds, ClipOperation.Intersect);
                    m_performanceTimerOverlayRenderer.Render(timer, canvas);
                    canvas.Restore();

                    currentY += m_singleTimerHeight + m_timersSpacing;
                }
            }
        }

        #endregion
    }
}
