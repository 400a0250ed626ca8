/*
 * Disposable handle whose Resource may be null, so callers check before using it.
 */
using System;

namespace Qualefen.Threading
{
    public interface IProtectedResourceHandle<out T> : IDisposable where T : class
    {
        T? Resource { get; }
    }
}
