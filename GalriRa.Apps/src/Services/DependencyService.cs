/*
 * Resolves services from the Autofac lifetime scope this instance was created in, and exposes the
 * service registered under the "Root" key so a scoped instance can also reach the root.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using Qualefen.Services;
using System;
using System.Diagnostics;

namespace GalriRa.Apps.Services
{
    [DebuggerDisplay("Resolving from scope: {Scope.Tag}")]
    public class DependencyService : IScopedDependencyService
    {
        private readonly Lazy<IScopedDependencyService> m_rootService;

        public DependencyService(ILifetimeScope thisScope, [KeyFilter("Root")] Lazy<IScopedDependencyService> rootService)
        {
            m_rootService = rootService ?? throw new ArgumentNullException(nameof(rootService));
            Scope = thisScope ?? throw new ArgumentNullException(nameof(thisScope));
        }

        /// <summary>
        /// Resolved on first access and then cached by the Lazy wrapper.
        /// </summary>
        public IScopedDependencyService Root => m_rootService.Value;

        public ILifetimeScope Scope { get; }

        /// <summary>
        /// Resolution always uses this instance's scope, never the root's.
        /// </summary>
        public T Resolve<T>() where T : class => Scope.Resolve<T>();
    }
}
