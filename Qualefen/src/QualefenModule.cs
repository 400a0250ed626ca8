/*
 * Registers the library's concrete types with an Autofac container under their interfaces, and
 * picks a lifetime for each. Entries with SingleInstance share one object across the container,
 * InstancePerLifetimeScope gives one object per lifetime scope, and entries without a lifetime get
 * a new object on every resolve. Open generics are registered once and closed by Autofac for each
 * type argument requested. Two entries are built from lambdas: they wrap a constructor call in a
 * factory delegate, and one of them pulls another registered service into that delegate.
 * Resolution happens only when a service is requested, so the order of registrations does not
 * affect which dependencies can be found.
 */
using Qualefen.Authentication;
using Qualefen.Caching;
using Qualefen.Collections;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Data;
using Qualefen.Events;
using Qualefen.Infrastructure;
using Qualefen.IO;
using Qualefen.Logging;
using Qualefen.Providers;
using Qualefen.Services;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using Qualefen.Timing;

using Autofac;

namespace Qualefen
{
    /// <summary>
    /// Provides access to the services that are exposed by the qualefen library.
    /// </summary>
    /// <seealso cref="Autofac.Module" />
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class QualefenModule : Module
    {
        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <param name="builder">The builder through which components can be registered.</param>
        /// <remarks>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </remarks>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // With no lifetime given, each resolve of IAuthenticationResult constructs a fresh
            // AuthenticationResult.
            _ = builder.RegisterType<AuthenticationResult>().As<IAuthenticationResult>();
            _ = builder.RegisterType<ConcurrentDictionaryFactory>().As<IConcurrentDictionaryFactory>().SingleInstance();

            // Registered as an open generic, so a request such as
            // IConcurrentObservableCollection<int> is closed to
            // ConcurrentObservableCollection<int>, with a new instance per resolve.
            _ = builder.RegisterGeneric(typeof(ConcurrentObservableCollection<>)).As(typeof(IConcurrentObservableCollection<>));

            _ = builder.RegisterType<DictionaryFactory>().As<IDictionaryFactory>().SingleInstance();

            _ = builder.RegisterType<ObservableSortedCollectionFactory>().As<IObservableSortedCollectionFactory>().SingleInstance();

            _ = builder.RegisterGeneric(typeof(ObservableCollection<>))
                       .As(typeof(IObservableCollection<>))
                       .WithoutParameterResolution();

            _ = builder.RegisterType<ObservableCollectionFactory>().As<IObservableCollectionFactory>().SingleInstance();

            _ = builder.RegisterType<BitField>().As<IBitField>();
            // Registered as RangeFactory itself, not under an interface, so consumers must ask for
            // RangeFactory. The delegate's two arguments are passed straight to the Data.Range
            // constructor; the namespace prefix picks the library's Range type.
            _ = builder.Register(x => new RangeFactory((minimum, maximum) => new Data.Range(minimum, maximum)));
            _ = builder.RegisterType<BitFieldEntry>().As<IBitFieldEntry>();
            _ = builder.RegisterType<ChannelDataConfiguration>().As<IChannelDataConfiguration>();

            _ = builder.RegisterType<MeasurementFactory>().As<IMeasurementFactory>().SingleInstance();

            _ = builder.RegisterType<TimeRange>().As<ITimeRange>();

            _ = builder.RegisterGeneric(typeof(ProtectedResource<>)).As(typeof(IProtectedResource<>));

            _ = builder.RegisterGeneric(typeof(ProtectedResourceHandle<>)).As(typeof(IProtectedResourceHandle<>));

            _ = builder.RegisterGeneric(typeof(DisposableProtectedResource<>)).As(typeof(IDisposableProtectedResource<>));

            _ = builder.RegisterGeneric(typeof(TimeSeries<>)).As(typeof(ITimeSeries<>));

            // The lambda runs on each resolve of UnitWithQuantityFactory and returns a delegate
            // that builds UnitWithQuantity instances.
            _ = builder.Register(c =>
            {
                // The service is resolved while the lambda runs and captured in a local, because
                // Autofac's context object must not be used after the registration delegate has
                // returned. UnitsDatabaseService is registered as a single instance, so every
                // UnitWithQuantity gets the same service.
                var unitsDatabaseService = c.Resolve<IUnitsDatabaseService>();

                return new UnitWithQuantityFactory((unit, quantity) => new UnitWithQuantity(unit, quantity, unitsDatabaseService));
            });

            _ = builder.RegisterType<UnitToStorageValueConverter>().As<IUnitToStorageValueConverter>().SingleInstance();

            _ = builder.RegisterType<VectorMeasurement>().As<IVectorMeasurement>();

            _ = builder.RegisterType<MeasurementOperatorRepository>().As<IMeasurementOperatorRepository>().SingleInstance();

            _ = builder.RegisterGeneric(typeof(NotifiableValue<>)).As(typeof(INotifiableValue<>));

            _ = builder.RegisterType<NotifiableValueFactory>().As<INotifiableValueFactory>().SingleInstance();

            _ = builder.RegisterGeneric(typeof(NotifiableIndexedCollectionValue<,>)).As(typeof(INotifiableIndexedCollectionValue<,>));

            _ = builder.RegisterType<Data.Repositories.QuantityDisplayPropertiesRepository>().As<Data.Repositories.IQuantityDisplayPropertiesRepository>().SingleInstance();

            _ = builder.RegisterType<UnitDisplayProperties>().As<IUnitDisplayProperties>();

            _ = builder.RegisterType<Data.Repositories.UnitDisplayPropertiesRepository>().As<Data.Repositories.IUnitDisplayPropertiesRepository>().SingleInstance();

            _ = builder.RegisterType<UnitDefinition>().As<IUnitDefinition>();

            _ = builder.RegisterType<UnitDatabaseDefinition>().As<IUnitDatabaseDefinition>();

            _ = builder.RegisterType<UnitDatabaseDefinitionFactory>().As<IUnitDatabaseDefinitionFactory>().SingleInstance();

            _ = builder.RegisterType<DefaultUnitDatabaseDefinition>().As<IDefaultUnitDatabaseDefinition>().SingleInstance();

            // One UnitDatabaseSession is shared by every consumer in the container, so any state
            // it holds is visible to all of them.
            _ = builder.RegisterType<UnitDatabaseSession>().As<IUnitDatabaseSession>().SingleInstance();

            _ = builder.RegisterType<AssemblyInfoReader>().As<IAssemblyInfoReader>();

            // Files and Paths are shared single instances, unlike the reader and writer types
            // below, which get one instance per consumer.
            _ = builder.RegisterType<Files>().As<IFiles>().SingleInstance();
            _ = builder.RegisterType<Paths>().As<IPaths>().SingleInstance();

            // The full namespace keeps these names from binding to framework types with the same
            // names.
            _ = builder.RegisterType<Qualefen.IO.BitConverter>().As<Qualefen.IO.IBitConverter>();
            _ = builder.RegisterType<BitReader>().As<IBitReader>();
            _ = builder.RegisterType<Qualefen.IO.StreamReader>().As<Qualefen.IO.IStreamReader>();
            _ = builder.RegisterType<Qualefen.IO.StreamWriter>().As<Qualefen.IO.IStreamWriter>();

            // Each of the three logging interfaces maps to a single shared instance, so all
            // consumers write through the same logger objects.
            _ = builder.RegisterType<CombinedLogger>().As<ILogger>().SingleInstance();
            _ = builder.RegisterType<NullEventLog>().As<IEventLog>().SingleInstance();
            _ = builder.RegisterType<NullLog>().As<ILog>().SingleInstance();

            _ = builder.RegisterType<DateTimeProvider>().As<IDateTimeProvider>().SingleInstance();

            // The clock and the time service are shared singletons, while each consumer gets its
            // own TimeClient.
            _ = builder.RegisterType<UtcSystemClockService>().As<IClockService>().SingleInstance();
            _ = builder.RegisterType<TimeClient>().As<ITimeClient>();
            _ = builder.RegisterType<TimeService>().As<ITimeService>().SingleInstance();

            _ = builder.RegisterType<UnitsDatabaseService>().As<IUnitsDatabaseService>().SingleInstance();
            _ = builder.RegisterType<ProxyingLifecycleService>().As<IProxyingLifecycleService>().SingleInstance();

            // The synchronization primitives have no lifetime set, so each consumer gets its own
            // lock, event or semaphore. Code that must coordinate has to pass the same instance
            // around rather than resolve it again.
            _ = builder.RegisterType<CancellationTokenSource>().As<ICancellationTokenSource>();
            _ = builder.RegisterType<CancellationTokenSourceFactory>().As<ICancellationTokenSourceFactory>().SingleInstance();
            _ = builder.RegisterType<DisposalSentry>().As<IDisposalSentry>();
            _ = builder.RegisterType<ManualResetEvent>().As<IManualResetEvent>();
            _ = builder.RegisterType<SemaphoreSlim>().As<ISemaphoreSlim>();
            _ = builder.RegisterType<ReaderWriterLock>().As<IReaderWriterLock>();
            _ = builder.RegisterType<ReaderWriterLockSlim>().As<IReaderWriterLockSlim>();
            // The factories in this group are shared single instances, unlike the primitives they
            // sit beside.
            _ = builder.RegisterType<ReleaserFactory>().As<IReleaserFactory>().SingleInstance();
            _ = builder.RegisterType<TaskQueue>().As<ITaskQueue>();
            _ = builder.RegisterType<TaskRunner>().As<ITaskRunner>().SingleInstance();
            _ = builder.RegisterType<SemaphoreSlimGuard>().As<ISemaphoreSlimGuard>();
            _ = builder.RegisterGeneric(typeof(SemaphoreRepository<>)).As(typeof(ISemaphoreRepository<>));
            _ = builder.RegisterType<CancellationSynchronizer>().As<ICancellationSynchronizer>();
            _ = builder.RegisterType<Interlocked>().As<IInterlocked>();
            // Registered with no As call, so it can only be resolved by its concrete closed type,
            // such as AsyncLazy<string>.
            _ = builder.RegisterGeneric(typeof(AsyncLazy<>));

            _ = builder.RegisterType<TimeRegion>().As<ITimeRegion>();

            _ = builder.RegisterType<TimeRegionCollection>().As<ITimeRegionCollection>();

            _ = builder.RegisterType<AdaptiveDelay>().As<IAdaptiveDelay>();
            // The namespace prefix selects the library's Timer rather than a same-named framework
            // timer.
            _ = builder.RegisterType<Qualefen.Timing.Timer>().As<ITimer>();
            _ = builder.RegisterType<TimerState>().As<ITimerState>();

            _ = builder.RegisterType<ValueParser>().As<IValueParser>().SingleInstance();

            // The constructor parameter named "policies" is given null, so Autofac does not try to
            // resolve it from the container.
            _ = builder.RegisterGeneric(typeof(ConcurrentWeakReferenceCache<,>))
                       .As(typeof(IConcurrentWeakReferenceCache<,>))
                       .WithParameter("policies", null);

            // One factory exists per closed type pair within each lifetime scope. Resolving in a
            // child scope yields a different factory from the root's.
            _ = builder.RegisterGeneric(typeof(ConcurrentWeakReferenceCacheFactory<,>))
                       .As(typeof(IConcurrentWeakReferenceCacheFactory<,>))
                       .InstancePerLifetimeScope();

            _ = builder.RegisterGeneric(typeof(WeakReferenceCache<,>))
                       .As(typeof(IWeakReferenceCache<,>));

            _ = builder.RegisterGeneric(typeof(EternalCache<,>))
                       .As(typeof(IEternalCache<,>));

            // As with the weak-reference cache, the "policies" constructor argument is given null
            // rather than resolved.
            _ = builder.RegisterGeneric(typeof(ConcurrentEternalCache<,>))
                       .As(typeof(IConcurrentEternalCache<,>))
                       .WithParameter("policies", null);

            _ = builder.RegisterGeneric(typeof(ConcurrentEternalCacheFactory<,>))
                       .As(typeof(IConcurrentEternalCacheFactory<,>))
                       .InstancePerLifetimeScope();

            // SingleInstance on an open generic keeps one instance for each closed pair of type
            // arguments, so MemoryTrimCachePolicy<string,int> and MemoryTrimCachePolicy<int,int>
            // are separate objects.
            _ = builder.RegisterGeneric(typeof(MemoryTrimCachePolicy<,>))
                       .As(typeof(IMemoryTrimCachePolicy<,>))
                       .SingleInstance();

            _ = builder.RegisterGeneric(typeof(WeakReferenceObjectPool<>))
                       .As(typeof(IWeakReferenceObjectPool<>));
            _ = builder.RegisterGeneric(typeof(ObjectPool<>))
                       .As(typeof(IObjectPool<>));

            _ = builder.RegisterType<WeakEventHandlerFactory>().As<IWeakEventHandlerFactory>().SingleInstance();
            // Each resolve of a closed IRaisableWeakEvent<> creates its own event instance, while
            // the handler factory above is shared.
            _ = builder.RegisterGeneric(typeof(RaisableWeakEvent<>)).As(typeof(IRaisableWeakEvent<>));
        }
    }
}
