/*
 * Guards a resource and hands out disposable handles for reading or for writing.
 */
using System;

namespace Qualefen.Threading
{
    public interface IProtectedResource<out T> : IDisposable where T : class
    {
        IProtectedResourceHandle<T> GetForReading();
        IProtectedResourceHandle<T> GetForWriting();
    }
}
