/*
 * Disposable orientation session that can lock the display to one orientation and unlock it again.
 */
using Qualefen.Device;
using System;

namespace GalriRa.UI
{
    public interface IDisplayOrientationSession 
        : Qualefen.Sessions.IDisplayOrientationSession, IDisposable
    {
        void LockOrientation(Orientation orientation);

        void UnlockOrientation();
    }
}
