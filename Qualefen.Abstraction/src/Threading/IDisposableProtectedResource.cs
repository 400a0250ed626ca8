using System;

namespace Qualefen.Threading
{
    /// <summary>
    /// A protected resource that disposes the resource it protects when it is disposed.
    /// </summary>
    public interface IDisposableProtectedResource<out T> : IProtectedResource<T> where T : class, IDisposable
    {
    }
}
