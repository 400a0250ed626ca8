/*
 * Exposes the outing of an outing data span context, together with a notifiable cursor kept equal
 * to the span's cursor. The cursor starts from the span's cursor at construction. After that, the
 * span's CursorChanged event updates it. Dispose removes that handler, and from then on the cursor
 * no longer changes.
 */
using System;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Overlays
{
    /// <summary>
    /// Playback context over one data span: its outing, and a cursor that follows the span's
    /// cursor until disposed.
    /// </summary>
    public class OverlayPlaybackContext : IOverlayPlaybackContext, IDisposable
    {
        private readonly IOutingDataSpanContext m_outingDataSpanContext;
        private readonly INotifiableValue<TimeSpan> m_cursor;

        public OverlayPlaybackContext(IOutingDataSpanContext outingDataSpanContext, INotifiableValueFactory notifiableValueFactory)
        {
            m_outingDataSpanContext = outingDataSpanContext.ThrowIfNull(nameof(outingDataSpanContext));
            // Seeded with the span's current cursor, so the value is right before the first change
            // event arrives.
            m_cursor = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory))
                .Create(m_outingDataSpanContext.OutingDataSpan.Cursor);

            // The span holds a reference to this context through the handler until Dispose
            // unsubscribes it.
            m_outingDataSpanContext.OutingDataSpan.CursorChanged += OutingDataSpan_CursorChanged;
        }

        public IOuting Outing => m_outingDataSpanContext.Outing;

        public IReadOnlyNotifiableValue<TimeSpan> Cursor => m_cursor;

        public void Dispose()
        {
            m_outingDataSpanContext.OutingDataSpan.CursorChanged -= OutingDataSpan_CursorChanged;
        }

        private void OutingDataSpan_CursorChanged(object sender, TimeSpan newCursor)
        {
            m_cursor.Value = newCursor;
        }
    }
}
