/*
 * Wraps Autofac registration of plain types, interface mappings, singletons, factory lambdas, open
 * generics, generated delegate factories and build callbacks. Build then produces the container.
 */
using System;

namespace GalriRa.UI.Wrappers;

public interface IIoCRegistrationWrapper
{
    Autofac.IContainer Build();
    void Register<T, TComponent>(Func<Autofac.IComponentContext, T> func, bool singleton = false) where T : notnull where TComponent : notnull;
    void RegisterBuildCallback(Action<Autofac.ILifetimeScope> action);
    void RegisterGeneric(Type classType, Type interfaceType);
    void RegisterType<T>();
    void RegisterType<T, TInterface>();
    void RegisterSingletonType<T, TInterface>();
    void RegisterGeneratedFactory<TDelegate>(Autofac.Core.Service service) where TDelegate : class;
}
