/*
 * Creates an owned overlay scope from an Autofac lifetime scope; disposing the Owned wrapper
 * releases it.
 */
using Autofac;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Apex.Core.Overlays;

public delegate Owned<IOverlayScope> OverlayScopeFactory(ILifetimeScope dependencyScope);
