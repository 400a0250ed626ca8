/*
 * Disposable, enumerable buffer of overlay values that can be appended to and cleared.
 */
using System;
using System.Collections.Generic;
using GalriRa.Overlays.Providers;

namespace GalriRa.Overlays
{
    public interface IOverlayValueBuffer : IDisposable, IEnumerable<OverlayValue>
    {
        void Add(OverlayValue value);

        void Clear();
    }
}
