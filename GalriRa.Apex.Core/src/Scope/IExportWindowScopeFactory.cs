/*
 * Creates a new Autofac lifetime scope for an export window.
 */
using Autofac;

namespace GalriRa.Apex.Core.Scope;

public interface IExportWindowScopeFactory
{
    ILifetimeScope CreateScope();
}
