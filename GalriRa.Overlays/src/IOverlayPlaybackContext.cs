/*
 * Playback state an overlay reads: the current outing and a notifiable time cursor.
 */
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using System;

namespace GalriRa.Overlays
{
    public interface IOverlayPlaybackContext
    {
        IOuting Outing { get; }
        IReadOnlyNotifiableValue<TimeSpan> Cursor { get; }
    }
}
