/*
 * Exposes the wall-clock time at the current playback position: the outing's start time plus the
 * cursor offset. Connect works out the start time, sets an initial value and subscribes to cursor
 * changes. Disconnect and Dispose unsubscribe. Each cursor change recomputes the time and raises
 * Updated only when the value differs.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using Qualefen;
using Qualefen.Attributes;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class DateTimeOverlay : OverlayBase, IDateTimeOverlay, IDisposable
    {
        private static readonly Version s_fixedVersion = new Version(2, 4, 00, 31);
        private DateTime m_outingStartTime;
        private bool m_isDisposed;

        public DateTimeOverlay(bool readDatum)
            : base(OverlayTags.DateTime, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
        }

        /// <summary>
        /// Fixed at true; the date/time renderer reads it to choose the 12-hour time format.
        /// </summary>
        public bool TwelveHourClock { get; } = true;
        public bool ClearCanvasOnRender { get; set; } = true;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                // Set first, so a repeated Dispose does nothing.
                m_isDisposed = true;

                if (Context != null)
                {
                    Context.Cursor.ValueChanged -= m_overlayPlaybackContext_Cursor_ValueChanged;
                }
            }
        }

        public override void Connect([ValidatedNotNull] IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);

            if (Context is not null)
            {
                m_outingStartTime = Context.Outing.LocalCreatedTime;

                if (Context.Outing is not null && OutingPropertiesHelper.TryGetOutingProperty<Version>(Context, "com.qualefen.outingproperty.source.mmp.version", out var sourceMMPVersion))
                {
                    if (sourceMMPVersion.Value < s_fixedVersion)
                    {
                        m_outingStartTime = m_outingStartTime.Subtract(Context.Outing.Duration);
                    }
                }

                // The value is set for the current position before subscribing, so it is correct
                // even if the cursor never moves.
                SetDateTime(Context.Cursor.Value);
                Context.Cursor.ValueChanged += m_overlayPlaybackContext_Cursor_ValueChanged;
            }
        }

        public override void Disconnect()
        {
            if (Context != null)
            {
                Context.Cursor.ValueChanged -= m_overlayPlaybackContext_Cursor_ValueChanged;
            }

            base.Disconnect();
        }

        public DateTime DateTime { get; private set; }

        private void SetDateTime(TimeSpan cursorPosition)
        {
            if (Context is not null)
            {
                var value = m_outingStartTime + cursorPosition;

                if (value != DateTime)
                {
                    DateTime = value;
                    OnUpdated(EventArgs.Empty);
                }
            }
        }

        private void m_overlayPlaybackContext_Cursor_ValueChanged(object sender, ValueChangedEventArgs<TimeSpan> e)
        {
            SetDateTime(e.NewValue);
        }
    }
}
