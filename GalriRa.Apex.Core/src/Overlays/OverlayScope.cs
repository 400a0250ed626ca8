/*
 * Wraps one Autofac child lifetime scope for overlay services and owns it: disposing this object
 * disposes the scope and everything it tracks. The layout container repository is resolved once at
 * construction, so a scope without that registration fails at once. The video overlayer is
 * resolved on each call.
 */
using Autofac;

using GalriRa.Overlays;
using GalriRa.Overlays.Performance.Common.Containers;
using GalriRa.Tags.Overlays.Schema;

using System;
using System.Diagnostics;

namespace GalriRa.Apex.Core.Overlays;

[DebuggerDisplay("{m_scope.Tag}")]
public class OverlayScope : IOverlayScope
{
    private readonly ILifetimeScope m_scope;
    private readonly IOverlayLayoutContainerFactoryRepository m_layoutContainerRepository;
    private bool m_isDisposed;

    public OverlayScope(ILifetimeScope dependencyScope)
    {
        m_scope = dependencyScope;
        m_layoutContainerRepository = m_scope.Resolve<IOverlayLayoutContainerFactoryRepository>();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(Boolean disposing)
    {
        if ((!m_isDisposed) && disposing)
        {
            m_isDisposed = true;

            m_scope.Dispose();
        }
    }

    public IOverlayLayoutContainerFactory GetContainerFactory(OverlayGroupTag overlayGroupTag)
    {
        return m_layoutContainerRepository.GetFor(overlayGroupTag);
    }

    /// <summary>
    /// Whether calls share an instance follows the scope's registration for the type.
    /// </summary>
    public IVideoOverlayer GetVideoOverlayer()
    {
        return m_scope.Resolve<IVideoOverlayer>();
    }
}
