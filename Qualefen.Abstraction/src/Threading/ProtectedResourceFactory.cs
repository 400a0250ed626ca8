/*
 * Wraps any reference-type resource in an Owned protected resource.
 */
using Autofac.Features.OwnedInstances;

namespace Qualefen.Threading
{
    public delegate Owned<IProtectedResource<T>> ProtectedResourceFactory<T>( T resource ) where T : class;
}
