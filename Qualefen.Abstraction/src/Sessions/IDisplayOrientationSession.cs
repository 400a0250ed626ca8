/*
 * Disposable source of the current display orientation, with an event carrying the new value.
 */
using Qualefen.Device;
using System;

namespace Qualefen.Sessions
{
    public interface IDisplayOrientationSession : IDisposable
    {
        Orientation Orientation { get; }
        event EventHandler<Orientation> OrientationChanged;
    }
}
