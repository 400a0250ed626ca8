/*
 * Delegate creating an owned value buffer of a given capacity; disposing the Owned wrapper
 * releases its lifetime scope.
 */
using Autofac.Features.OwnedInstances;

namespace GalriRa.Overlays
{
    public delegate Owned<IOverlayValueBuffer> OverlayValueBufferFactory(int capacity);
}
