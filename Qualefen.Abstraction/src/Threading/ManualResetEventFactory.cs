/*
 * Creates a manual reset event wrapped in Autofac Owned for caller disposal.
 */
using Autofac.Features.OwnedInstances;

namespace Qualefen.Threading
{
    public delegate Owned<IManualResetEvent> ManualResetEventFactory();
}
