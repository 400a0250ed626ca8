/*
 * Wraps a disposable resource in a protected resource returned inside Autofac Owned.
 */
using Autofac.Features.OwnedInstances;
using System;

namespace Qualefen.Threading
{
    public delegate Owned<IDisposableProtectedResource<T>> DisposableProtectedResourceFactory<T>( T resource ) where T : class, IDisposable;
}
