/*
 * Creates a fresh child lifetime scope of the root on each call, holding the export services.
 * SingleInstance here means one instance per created scope, so each scope gets its own
 * AnalysisSession, shared by both session interfaces. Callers own the returned scope and must
 * dispose it.
 */
using Autofac;

using GalriRa.Apex.Core.Overlays;
using GalriRa.Apex.Core.Services;
using GalriRa.Apps.Sessions;


namespace GalriRa.Apex.Core.Scope;

public class ExportWindowScopeFactory : IExportWindowScopeFactory
{
    private readonly ILifetimeScope m_rootScope;

    public ExportWindowScopeFactory(ILifetimeScope rootScope)
    {
        m_rootScope = rootScope;
    }

    public ILifetimeScope CreateScope()
    {
        return m_rootScope.BeginLifetimeScope(
            builder =>
            {
                builder.RegisterType<AnalysisSession>().As<IAnalysisSession>().As<GalriRa.AnalysisEngine.Presenter.IAnalysisSession>().SingleInstance();
                builder.RegisterType<ExportService>().As<IExportService>().SingleInstance();
                builder.RegisterType<OverlayScopeResolver>().As<IOverlayScopeResolver>().InstancePerLifetimeScope();
            });
    }
}
