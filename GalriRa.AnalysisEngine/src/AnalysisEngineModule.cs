/*
 * Registers the analysis engine's services with an Autofac container and wires up the built-in
 * math channels once the container exists. Load maps each implementation to its interface, mostly
 * either as one shared instance or as a new instance per resolve, and keeps one session per
 * lifetime scope. For several open generic services it also registers a non-generic form through
 * CreateGenericComponentDelegate. That delegate pulls the generic type arguments out of the
 * resolve parameters with ExtractByType and resolves the closed type with the parameters that
 * remain. After the build, RegisterMathChannelImplementations records which async factory serves
 * each built-in math channel tag.
 */
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Aliasing.Repositories;
using GalriRa.AnalysisEngine.Calculators;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Generators;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.MathEvents;
using GalriRa.AnalysisEngine.MathEvents.Config;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.MathChannels.Config;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.File;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math.GpsMatched;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.AnalysisEngine.Providers.Outing.Properties;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Sessions;
using GalriRa.AnalysisEngine.TimeRegions;
using GalriRa.AnalysisEngine.TimeRegions.Collections;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Autofac;
using Autofac.Builder;
using Autofac.Core.Lifetime;
using Autofac.Core;
using Autofac.Features.AttributeFilters;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace GalriRa.AnalysisEngine
{
    /// <summary>
    /// The module holds no state; everything it does happens in Load and in the build callback that
    /// Load schedules.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AnalysisEngineModule : Autofac.Module
    {
        /// <summary>
        /// A public parameterless constructor lets the module be added with
        /// RegisterModule&lt;AnalysisEngineModule&gt;(), which requires new().
        /// </summary>
        public AnalysisEngineModule() 
        {
        }

        /// <summary>
        /// Autofac calls this when the module is registered. Registrations with no lifetime call
        /// get Autofac's default of a fresh instance for every resolve, while SingleInstance ones
        /// are shared container-wide. Order only matters where one service is registered more than
        /// once, as with ICalculatedOutingPropertyFactory below.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            builder.ThrowIfNull(nameof(builder));

            base.Load(builder);

            // The callback runs only after the container is built, so every registration below
            // already exists when it resolves the math channel repository and selector. It
            // receives the container's root scope, so the services it resolves belong to that
            // scope.
            builder.RegisterBuildCallback(RegisterMathChannelImplementations);

            // The aliaser and the outing tag repository are SingleInstance, so every consumer sees
            // the same aliases; the sorted tags and tag records below get a new instance per
            // resolve.
            builder.RegisterType<ChannelTagAliaser>().As<IChannelTagAliaser>().SingleInstance();
            builder.RegisterType<OutingChannelTagsRepository>().As<IOutingChannelTagsRepository>().SingleInstance();
            builder.RegisterType<SortedChannelTags>().As<ISortedChannelTags>();
            builder.RegisterType<OutingChannelTagRecord>().As<IOutingChannelTagRecord>();
            builder.RegisterType<CalibrationConstraintCalculator>().As<ICalibrationConstraintCalculator>().SingleInstance();
            builder.RegisterType<AperiodicFileChannelBlockDataProviderFactory>().As<IAperiodicChannelBlockDataProviderFactory>().SingleInstance();
            builder.RegisterType<PeriodicFileChannelBlockDataProviderFactory>().As<IPeriodicChannelBlockDataProviderFactory>().SingleInstance();
            builder.RegisterType<NeighborChannelBlockDataProviderFactory>().As<INeighborChannelBlockDataProviderFactory>().SingleInstance();
            // The same three-step pattern recurs below. The open generic is registered against its
            // open interface, a delegate registers the non-generic interface by resolving a closed
            // generic, and a generated factory exposes that non-generic interface as the named
            // delegate type. The factory's arguments arrive as Autofac parameters, and the
            // Type-valued ones pick the generic arguments.
            builder.RegisterGeneric(typeof(AperiodicFileChannelBlockDataProviderRepository<>)).As(typeof(IAperiodicChannelBlockDataProviderRepository<>));
            // Without this registration the generated factory on the next line would have no
            // IAperiodicChannelBlockDataProviderRepository to resolve, since only the generic form
            // is registered above.
            builder.Register(CreateGenericComponentDelegate<IAperiodicChannelBlockDataProviderRepository>(typeof(IAperiodicChannelBlockDataProviderRepository<>)));
            builder.RegisterGeneratedFactory<AperiodicChannelBlockDataProviderRepositoryFactory>(new TypedService(typeof(IAperiodicChannelBlockDataProviderRepository)));
            builder.RegisterGeneric(typeof(PeriodicFileChannelBlockDataProviderRepository<>)).As(typeof(IPeriodicChannelBlockDataProviderRepository<>));
            builder.Register(CreateGenericComponentDelegate<IPeriodicChannelBlockDataProviderRepository>(typeof(IPeriodicChannelBlockDataProviderRepository<>)));
            builder.RegisterGeneratedFactory<PeriodicChannelBlockDataProviderRepositoryFactory>(new TypedService(typeof(IPeriodicChannelBlockDataProviderRepository)));
            builder.RegisterType<ChannelBlockDataProviderRepositoryCache>().As<IChannelBlockDataProviderRepositoryCache>();
            builder.RegisterType<PeriodicMathChannelBlockDataProviderRepository>().As<IPeriodicMathChannelBlockDataProviderRepository>();
            builder.RegisterType<PeriodicMathChannelBlockDataProvider>().As<IPeriodicMathChannelBlockDataProvider>();
            // Channel data providers follow the same pattern with one generic argument; a resolve
            // carrying a Type parameter for double yields an IChannelDataProvider<double>,
            // returned as IChannelDataProvider.
            builder.RegisterGeneric(typeof(ChannelDataProvider<>)).As(typeof(IChannelDataProvider<>));
            builder.Register(CreateGenericComponentDelegate<IChannelDataProvider>(typeof(IChannelDataProvider<>)));
            builder.RegisterGeneratedFactory<ChannelDataProviderFactory>(new TypedService(typeof(IChannelDataProvider)));
            builder.RegisterType<VectorChannelDataProvider>().As<IVectorChannelDataProvider>();
            builder.RegisterGeneratedFactory<VectorChannelDataProviderFactory>(new TypedService(typeof(IVectorChannelDataProvider)));
            builder.RegisterType<AperiodicSampleFinder>().As<IAperiodicSampleFinder>().SingleInstance();
            builder.RegisterType<ChannelBlockFinder>().As<IChannelBlockFinder>().SingleInstance();
            builder.RegisterType<GpsVectorChannelDataProvider>().As<IGpsVectorChannelDataProvider>();
            builder.RegisterType<GpsVectorChannelDataProviderRepository>().As<IGpsVectorChannelDataProviderRepository>().SingleInstance();
            builder.RegisterType<AnalysisDataProvider>().As<IAnalysisDataProvider>();
            builder.RegisterType<AnalysisTrackDefinitionProvider>().As<IAnalysisTrackDefinitionProvider>();
            builder.RegisterType<OutingDataProvider>().As<IOutingDataProvider>();
            builder.RegisterGeneratedFactory<OutingDataProviderFactory>(new TypedService(typeof(IOutingDataProvider)));
            builder.RegisterType<OutingDataSpan>().As<IOutingDataSpan>();
            builder.RegisterGeneratedFactory<OutingDataSpanFactory>(new TypedService(typeof(IOutingDataSpan)));
            builder.RegisterType<ChannelDataDomain>().As<IChannelDataDomain>();
            // The domain async factory and the value finder are shared, while each
            // ChannelDataDomain and its configuration is new per resolve.
            builder.RegisterType<ChannelDataDomainAsyncFactory>().As<IChannelDataDomainAsyncFactory>().SingleInstance();
            builder.RegisterType<ChannelDomainValueFinder>().As<IChannelDomainValueFinder>().SingleInstance();
            builder.RegisterType<ChannelDataDomainConfiguration>().As<IChannelDataDomainConfiguration>();
            builder.RegisterType<ChannelAliasRepository>().As<IChannelAliasRepository>().SingleInstance();
            builder.RegisterType<ChannelMetadata>().As<IChannelMetadata>();
            builder.RegisterType<ChannelMetadataRepository>().As<IChannelMetadataRepository>().SingleInstance();
            // ChannelStore is a single instance, so the channels it holds are visible to every
            // lifetime scope, including separate sessions.
            builder.RegisterType<ChannelStore>().As<IChannelStore>().SingleInstance();
            builder.RegisterType<DatumToOutingTimeRegionScalingFactorProvider>().As<IDatumToOutingTimeRegionScalingFactorProvider>();
            builder.RegisterType<SortedTimeRangeScalingFactors>().As<ISortedTimeRangeScalingFactors>();
            builder.RegisterType<TimeRangeComparer>().As<ITimeRangeComparer>().SingleInstance();
            builder.RegisterType<TimeRangeScalingFactorFinder>().As<ITimeRangeScalingFactorFinder>().SingleInstance();
            builder.RegisterType<DatumChannelDataProvider>().As<IDatumChannelDataProvider>();
            builder.RegisterType<DatumChannelDataProviderRepository>().As<IDatumChannelDataProviderRepository>().SingleInstance();
            // Monotonic sample finders also use the generic pattern; MonotonicSampleFinderFactory
            // hands out an IMonotonicSampleFinder whose generic argument is the Type passed to it.
            builder.RegisterGeneric(typeof(MonotonicSampleFinder<>)).As(typeof(IMonotonicSampleFinder<>));
            builder.Register(CreateGenericComponentDelegate<IMonotonicSampleFinder>(typeof(IMonotonicSampleFinder<>)));
            builder.RegisterGeneratedFactory<MonotonicSampleFinderFactory>(new TypedService(typeof(IMonotonicSampleFinder)));
            builder.RegisterType<CalculatedOutingPropertyGenerator>().As<ICalculatedOutingPropertyGenerator>();
            // Each linear interpolator is keyed by the DataType it handles, so a consumer asks for
            // IInterpolator by key rather than by concrete type; any DataType value without a line
            // here has no keyed interpolator to resolve.
            builder.RegisterType<LinearInterpolatorDouble>().Keyed<IInterpolator>(DataType.Double).SingleInstance();
            builder.RegisterType<LinearInterpolatorFloat>().Keyed<IInterpolator>(DataType.Single).SingleInstance();
            builder.RegisterType<LinearInterpolatorSignedByte>().Keyed<IInterpolator>(DataType.SignedByte).SingleInstance();
            builder.RegisterType<LinearInterpolatorSignedInteger>().Keyed<IInterpolator>(DataType.SignedInteger).SingleInstance();
            builder.RegisterType<LinearInterpolatorSignedLong>().Keyed<IInterpolator>(DataType.SignedLong).SingleInstance();
            builder.RegisterType<LinearInterpolatorSignedShort>().Keyed<IInterpolator>(DataType.SignedShort).SingleInstance();
            builder.RegisterType<LinearInterpolatorUnsignedByte>().Keyed<IInterpolator>(DataType.UnsignedByte).SingleInstance();
            builder.RegisterType<LinearInterpolatorUnsignedInteger>().Keyed<IInterpolator>(DataType.UnsignedInteger).SingleInstance();
            builder.RegisterType<LinearInterpolatorUnsignedLong>().Keyed<IInterpolator>(DataType.UnsignedLong).SingleInstance();
            builder.RegisterType<LinearInterpolatorUnsignedShort>().Keyed<IInterpolator>(DataType.UnsignedShort).SingleInstance();
            // The TimeSpan and sample-and-hold interpolators are not keyed and are reached through
            // their own interfaces; the modulo interpolator is new per resolve and is created
            // through its generated factory.
            builder.RegisterType<LinearInterpolatorTimeSpan>().As<ILinearInterpolatorTimeSpan>().SingleInstance();
            builder.RegisterType<SampleAndHoldInterpolator>().As<ISampleAndHoldInterpolator>().SingleInstance();
            builder.RegisterType<ModuloInterpolator>().As<IModuloInterpolator>();
            builder.RegisterGeneratedFactory<ModuloInterpolatorFactory>(new TypedService(typeof(IModuloInterpolator)));
            // WithAttributeFiltering makes Autofac honour key filter attributes on the selector's
            // constructor parameters, which is how a constructor can ask for one of the keyed
            // interpolators above; without it such attributes are not applied.
            builder.RegisterType<InterpolatorSelector>().As<IInterpolatorSelector>().SingleInstance().WithAttributeFiltering();
            // Four components share the ICalculatedOutingPropertyFactory service. Resolving
            // IEnumerable<ICalculatedOutingPropertyFactory> yields all four, while resolving a
            // single one yields the last registered, the powertrain type factory.
            builder.RegisterType<FastestLapTimeOutingPropertyFactory>().As<ICalculatedOutingPropertyFactory>().SingleInstance();
            builder.RegisterType<MaxLateralGOutingPropertyFactory>().As<ICalculatedOutingPropertyFactory>().SingleInstance();
            builder.RegisterType<MaxSpeedOutingPropertyFactory>().As<ICalculatedOutingPropertyFactory>().SingleInstance();
            builder.RegisterType<PowertrainTypeOutingPropertyFactory>().As<ICalculatedOutingPropertyFactory>().SingleInstance();
            builder.RegisterType<CalculatedOutingPropertyFactoryRepository>().As<ICalculatedOutingPropertyFactoryRepository>().SingleInstance();
            builder.RegisterType<Event>().As<IEvent>();
            builder.RegisterType<FileEventsProvider>().As<IFileEventsProvider>();
            builder.RegisterType<MathEventsProvider>().As<IMathEventsProvider>();
            builder.RegisterType<LapEventTimeRegionCalculator>().As<ILapEventTimeRegionCalculator>();
            builder.RegisterType<CornerRadiusSecondaryTimeRegionCalculator>().As<ICornerRadiusSecondaryTimeRegionCalculator>();
            builder.RegisterType<TrackSecondaryTimeRegionCalculator>().As<ITrackSecondaryTimeRegionCalculator>();
            builder.RegisterType<DefaultTimeRegionCalculator>().As<IDefaultTimeRegionCalculator>();
            builder.RegisterType<PointToPointLapTimeRegionNameProvider>().As<IPointToPointLapTimeRegionNameProvider>().SingleInstance();
            builder.RegisterType<CircuitLapTimeRegionNameProvider>().As<ICircuitLapTimeRegionNameProvider>().SingleInstance();
            builder.RegisterType<SequentialTimeRegionNameProvider>().As<ISequentialTimeRegionNameProvider>().SingleInstance();
            builder.RegisterType<SecondaryTimeRegionNameProvider>().As<ISecondaryTimeRegionNameProvider>().SingleInstance();
            builder.RegisterType<DefaultTimeRegionNameProvider>().As<IDefaultTimeRegionNameProvider>().SingleInstance();
            builder.RegisterType<PrimaryTimeRegionCalculatorFactory>().As<IPrimaryTimeRegionCalculatorFactory>().SingleInstance();
            builder.RegisterType<OutingGpsMetricsCalculator>().As<IOutingGpsMetricsCalculator>();
            builder.RegisterType<CircuitTrackTimeRegionCalculator>().As<ICircuitTrackTimeRegionCalculator>();
            builder.RegisterType<PointToPointTrackTimeRegionCalculator>().As<IPointToPointTrackTimeRegionCalculator>();
            builder.RegisterType<TimestampedGpsPoint>().As<ITimestampedGpsPoint>();
            builder.RegisterType<SecondaryTimeRegionCalculatorFactory>().As<ISecondaryTimeRegionCalculatorFactory>().SingleInstance();
            builder.RegisterType<PrimaryTimeRegionCollection>().As<IPrimaryTimeRegionCollection>();
            builder.RegisterType<PrimaryTimeRegionsRecord>().As<IPrimaryTimeRegionsRecord>();
            builder.RegisterType<SecondaryTimeRegionsRepository>().As<ISecondaryTimeRegionsRepository>();
            builder.RegisterType<SecondaryTimeRegionRecord>().As<ISecondaryTimeRegionRecord>();
            builder.RegisterType<TrackTimeRegion>().As<ITrackTimeRegion>();
            // One session per lifetime scope: components resolved in the same scope that depend on
            // IAnalysisEngineSession share it, and each new child scope gets its own.
            builder.RegisterType<AnalysisEngineSession>().As<IAnalysisEngineSession>().InstancePerLifetimeScope();
            builder.RegisterType<MinStatisticDescriptor>().As<IMinStatisticDescriptor>();
            builder.RegisterType<MaxStatisticDescriptor>().As<IMaxStatisticDescriptor>();
            builder.RegisterType<AverageStatisticDescriptor>().As<IAverageStatisticDescriptor>();
            builder.RegisterType<StatisticProviderFactory>().As<IStatisticProviderFactory>();
            // Most statistic providers and calculators use the generic pattern without a generated
            // factory; the delegates let callers resolve the non-generic interfaces directly while
            // passing the type arguments as parameters.
            builder.RegisterGeneric(typeof(SingleChannelStatisticProvider<>)).As(typeof(ISingleChannelStatisticProvider<>));
            builder.Register(CreateGenericComponentDelegate<ISingleChannelStatisticProvider>(typeof(ISingleChannelStatisticProvider<>)));
            builder.RegisterGeneric(typeof(SingleChannelStatisticCalculation<>)).As(typeof(ISingleChannelStatisticCalculation<>));
            builder.RegisterGeneric(typeof(MinOrMaxStatisticCalculator<>)).As(typeof(IMinOrMaxStatisticCalculator<>));
            builder.Register(CreateGenericComponentDelegate<IMinOrMaxStatisticCalculator>(typeof(IMinOrMaxStatisticCalculator<>)));
            // AverageStatisticCalculator has three generic arguments, so the delegate on the next
            // line takes the first three Type-valued parameters in order and fills the first,
            // second and third generic arguments with them.
            builder.RegisterGeneric(typeof(AverageStatisticCalculator<,,>)).As(typeof(IAverageStatisticCalculator<,,>));
            builder.Register(CreateGenericComponentDelegate<IAverageStatisticCalculator>(typeof(IAverageStatisticCalculator<,,>)));
            builder.RegisterType<TimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory>().As<ITimePercentageAtAndAboveOrBelowThresholdStatisticCalculatorFactory>().SingleInstance();
            builder.RegisterType<TimePercentageAtAndAboveThresholdStatisticDescriptor>().As<ITimePercentageAtAndAboveThresholdStatisticDescriptor>();
            builder.RegisterType<TimePercentageAtAndBelowThresholdStatisticDescriptor>().As<ITimePercentageAtAndBelowThresholdStatisticDescriptor>();
            // The semaphore repository is a single instance, so statistics requests from every
            // scope share its semaphores, while each StatisticProviderCache is new per resolve.
            builder.RegisterType<StatisticsSemaphoreRepository>().As<IStatisticsSemaphoreRepository>().SingleInstance();
            builder.RegisterType<StatisticProviderCache>().As<IStatisticProviderCache>();
            builder.RegisterGeneric(typeof(DifferenceStatisticCalculator<>)).As(typeof(IDifferenceStatisticCalculator<>));
            builder.Register(CreateGenericComponentDelegate<IDifferenceStatisticCalculator>(typeof(IDifferenceStatisticCalculator<>)));
            builder.RegisterType<DifferenceStatisticDescriptor>().As<IDifferenceStatisticDescriptor>();
            builder.RegisterGeneratedFactory<DifferenceStatisticDescriptorFactory>(new TypedService(typeof(IDifferenceStatisticDescriptor)));
            builder.RegisterType<TimestampedMeasurementFactory>().As<ITimestampedMeasurementFactory>().SingleInstance();
            builder.RegisterType<ChannelMathInputConfiguration>().As<IChannelMathInputConfiguration>();
            builder.RegisterType<EventGroupMathInputConfiguration>().As<IEventGroupMathInputConfiguration>();
            builder.RegisterType<NeighborMeasurementFactory>().As<INeighborMeasurementFactory>().SingleInstance();
            builder.RegisterType<MathChannelReader>().As<IMathChannelReader>().SingleInstance();
            builder.RegisterType<PeriodicMathChannelBlock>().As<IPeriodicMathChannelBlock>();
            // Each math channel block provider kind below registers three parts: the provider and
            // its repository per resolve, and a shared async factory that
            // RegisterMathChannelImplementations later maps to a channel tag.
            builder.RegisterType<DefaultMathChannelBlockDataProviderRepositoryAsyncFactory>().As<IDefaultMathChannelBlockDataProviderRepositoryAsyncFactory>().SingleInstance();
            builder.RegisterType<MathChannelBlockDataProviderRepositoryFactorySelector>().As<IMathChannelBlockDataProviderRepositoryFactorySelector>().SingleInstance();
            builder.RegisterType<MathChannel>().As<IMathChannel>();
            builder.RegisterType<MathChannelStore>().As<IMathChannelStore>().SingleInstance();
            builder.RegisterType<MathChannelConfiguration>().As<IMathChannelConfiguration>();
            builder.RegisterType<MathChannelFactoryRepository>().As<IMathChannelFactoryRepository>().SingleInstance();
            builder.RegisterType<SingleInputCodedMathChannelFactory>().As<ISingleInputCodedMathChannelFactory>().SingleInstance();
            builder.RegisterType<DatumScaledChannelBlockDataProvider>().As<IDatumScaledChannelBlockDataProvider>();
            builder.RegisterType<DatumScaledChannelBlockDataProviderRepository>().As<IDatumScaledChannelBlockDataProviderRepository>();
            builder.RegisterType<DatumScaledChannelBlockDataProviderRepositoryAsyncFactory>().As<IDatumScaledChannelBlockDataProviderRepositoryAsyncFactory>().SingleInstance();
            builder.RegisterType<TimeDeltaChannelBlockDataProvider>().As<ITimeDeltaChannelBlockDataProvider>();
            builder.RegisterType<TimeDeltaChannelBlockDataProviderRepository>().As<ITimeDeltaChannelBlockDataProviderRepository>();
            builder.RegisterType<TimeDeltaChannelBlockDataProviderRepositoryAsyncFactory>().As<ITimeDeltaChannelBlockDataProviderRepositoryAsyncFactory>().SingleInstance();
            builder.RegisterType<RegionRelativeMathChannelBlockDataProvider>().As<IRegionRelativeMathChannelBlockDataProvider>();
            builder.RegisterType<RegionRelativeMathChannelBlockDataProviderRepository>().As<IRegionRelativeMathChannelBlockDataProviderRepository>();
            builder.RegisterType<RegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory>().As<IRegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory>().SingleInstance();
            builder.RegisterType<RegionProportionalMathChannelBlockDataProvider>().As<IRegionProportionalMathChannelBlockDataProvider>();
            builder.RegisterType<RegionProportionalMathChannelBlockDataProviderRepository>().As<IRegionProportionalMathChannelBlockDataProviderRepository>();
            builder.RegisterType<RegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory>().As<IRegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory>().SingleInstance();
            builder.RegisterType<GpsMatchedChannelBlockDataProvider>().As<IGpsMatchedChannelBlockDataProvider>();
            builder.RegisterType<GpsMatchedChannelBlockDataProviderRepository>().As<IGpsMatchedChannelBlockDataProviderRepository>();
            builder.RegisterType<GpsMatchedChannelBlockDataProviderRepositoryAsyncFactory>().As<IGpsMatchedChannelBlockDataProviderRepositoryAsyncFactory>().SingleInstance();
            builder.RegisterType<GpsMatchedIndexLookup>().As<IGpsMatchedIndexLookup>();
            builder.RegisterType<GpsDistanceComponentCalculator>().As<IGpsDistanceComponentCalculator>().SingleInstance();
            builder.RegisterType<ThresholdDetector>().As<IThresholdDetector>();
            // Thresholds given in their own units are converted to the unit of the data before
            // the detector is made.
            builder.Register<ThresholdDetectorWithUnitsFactory>(context =>
            {
                // Both services are resolved here, while the registration runs, because the
                // context passed to the lambda may not be kept for later calls. The returned
                // delegate captures only the resolved services and, as a single instance, keeps
                // them for the container's life.
                var unitsDatabaseService = context.Resolve<IUnitsDatabaseService>();
                var thresholdDetectorFactory = context.Resolve<ThresholdDetectorFactory>();
                // Converts every threshold value from its own unit to unitTag and keeps its tag.
                // If the units service turns 36 in a threshold's unit into 10 in unitTag, then
                // (units, 36, "high") becomes (10, "high"). ToList runs the conversions once, when
                // the detector is requested, rather than on each enumeration.
                IEnumerable<(double, string)> Convert(IEnumerable<(UnitTag units, double value, string tag)> thresholds, UnitTag unitTag)
                    => thresholds.Select(t => (unitsDatabaseService.Convert(t.value, t.units, unitTag), t.tag)).ToList();
                // The up and down lists are converted by the local function. The optional
                // activation threshold is converted only when present and stays null otherwise,
                // and both tags pass through unchanged.
                return (unitTag, upThresholds, downThresholds, activationThreshold, activationTag, deactivationTag) => thresholdDetectorFactory(
                    Convert(upThresholds, unitTag),
                    Convert(downThresholds, unitTag),
                    activationThreshold is { } activation ? unitsDatabaseService.Convert(activation.value, activation.units, unitTag) : null,
                    activationTag,
                    deactivationTag);
            }).SingleInstance();
            builder.RegisterType<EventPattern>().As<IEventPattern>();
            // The math event group store is shared container-wide; each event pattern and group
            // configuration is new per resolve.
            builder.RegisterType<MathEventGroupStore>().As<IMathEventGroupStore>().SingleInstance();
            builder.RegisterType<MathEventGroupConfiguration>().As<IMathEventGroupConfiguration>();
            builder.RegisterType<OutingTrackDefinitionGenerator>().As<IOutingTrackDefinitionGenerator>().SingleInstance();
            builder.RegisterType<OutingTrackSegmentGenerator>().As<IOutingTrackSegmentGenerator>().SingleInstance();
            // The track generators, the intersection line repository, the validator and the track
            // repository are shared, while each OutingTrackRecord and ComparisonSynchronizer is
            // new per resolve.
            builder.RegisterType<TrackIntersectionLinesRepository>().As<ITrackIntersectionLinesRepository>().SingleInstance();
            builder.RegisterType<OutingValidator>().As<IOutingValidator>().SingleInstance();
            builder.RegisterType<OutingTrackRecord>().As<IOutingTrackRecord>();
            builder.RegisterType<OutingTrackRepository>().As<IOutingTrackRepository>().SingleInstance();
            builder.RegisterType<ComparisonSynchronizer>().As<IComparisonSynchronizer>();
        }

        /// <summary>
        /// Builds a resolve delegate for a non-generic service backed by an open generic one. The
        /// generic argument count is read once, here; each call then fills that many slots from
        /// Type-valued constant parameters and forwards the rest. For IChannelDataProvider&lt;&gt;
        /// with parameters [Type double, x], the slots become [double] and the forwarded list [x].
        /// IChannelDataProvider&lt;double&gt; is then resolved with x and cast to TService.
        /// </summary>
        internal static Func<IComponentContext, IEnumerable<Parameter>, TService> CreateGenericComponentDelegate<TService>(Type serviceOpenGenericType)
        {
            var genericParameterCount = serviceOpenGenericType.GetTypeInfo().GenericTypeParameters.Length;
            return (context, args) =>
            {
                // A fresh array is built for each call, since each resolve may carry different
                // type arguments.
                var serviceGenericTypes = new Type[genericParameterCount];

                // Reassigning args on each pass removes the Type parameter just taken, so the next
                // slot gets the next one; without it the first Type would fill every slot. If
                // fewer Type parameters are given than there are slots, a slot stays null and
                // MakeGenericType throws ArgumentNullException.
                for (var i = 0; i != serviceGenericTypes.Length; i++)
                {
                    (serviceGenericTypes[i], args) = ExtractByType<Type>(args);
                }

                // Only the parameters left after extraction reach the closed component, so the
                // type arguments are not offered to its constructor. The cast relies on the closed
                // service also implementing TService.
                return (TService)context.Resolve(serviceOpenGenericType.MakeGenericType(serviceGenericTypes), args);
            };
        }

        /// <summary>
        /// Runs once, from the build callback. The repository and selector are single instances, so
        /// the tag mappings made here last for the container's life. The channel factory and the
        /// async factories are wrapped in Lazy so that each is only built when first used.
        /// </summary>
        private void RegisterMathChannelImplementations(ILifetimeScope lifetimeScope)
        {
            var mathChannelFactoryRepository = lifetimeScope.Resolve<IMathChannelFactoryRepository>();
            // One Lazy is shared by every tag, so all the tags below map to the same coded channel
            // factory instance; Lazy's default mode already runs the factory at most once across
            // threads.
            var singleInputCodedMathChannelFactory = new Lazy<IMathChannelFactory>(() => lifetimeScope.Resolve<ISingleInputCodedMathChannelFactory>());
            var selector = lifetimeScope.Resolve<IMathChannelBlockDataProviderRepositoryFactorySelector>();

            // Each tag gets two entries: the shared coded channel factory in the repository, and,
            // in the selector, the async factory type given as TAsyncFactory.
            void Register<TAsyncFactory>(string channelTag) where TAsyncFactory : IMathChannelBlockDataProviderRepositoryAsyncFactory
            {
                mathChannelFactoryRepository.Register(channelTag, singleInputCodedMathChannelFactory);
                // Each tag gets its own Lazy, but these async factories are registered
                // SingleInstance, so the resolve returns the same instance whichever Lazy asks.
                // ExecutionAndPublication lets only one thread run the resolve.
                selector.Register(channelTag, new Lazy<IMathChannelBlockDataProviderRepositoryAsyncFactory>(() => lifetimeScope.Resolve<TAsyncFactory>(), mode: LazyThreadSafetyMode.ExecutionAndPublication));
            }

            // Tags are registered by their Value string; datum-scaled GPS distance and time delta
            // each map to their own async factory type.
            Register<IDatumScaledChannelBlockDataProviderRepositoryAsyncFactory>(ChannelTags.DatumScaledGpsDistance.Value);
            Register<ITimeDeltaChannelBlockDataProviderRepositoryAsyncFactory>(ChannelTags.TimeDelta.Value);
            // The GPS lap distance is relative to the start of each region; its percentage form
            // (the primary region progress) uses the region-proportional type instead.
            Register<IRegionRelativeMathChannelBlockDataProviderRepositoryAsyncFactory>(ChannelTags.GpsLapDistance.Value);
            Register<IRegionProportionalMathChannelBlockDataProviderRepositoryAsyncFactory>(ChannelTags.PrimaryRegionProgress.Value);
            // The GPS-matched lap distance uses the GPS-matched factory.
            Register<IGpsMatchedChannelBlockDataProviderRepositoryAsyncFactory>(ChannelTags.MatchedGpsLapDistance.Value);
        }

        /// <summary>
        /// Returns the value of the first ConstantParameter whose value is assignable to T,
        /// together with the arguments minus that parameter. A null value never matches, since
        /// IsAssignableFrom(null) is false. With no match it returns default(T), which is null for
        /// Type, and a sequence holding the same parameters.
        /// </summary>
        private static (T, IEnumerable<Parameter>) ExtractByType<T>(IEnumerable<Parameter> args)
        {
            ConstantParameter? extractedArg = null;

            foreach (var arg in args)
            {
                // For T of Type, the runtime type of a Type value derives from Type, so any type
                // object matches.
                if (arg is ConstantParameter parameter && typeof(T).IsAssignableFrom(parameter.Value?.GetType()))
                {
                    extractedArg = parameter;
                    // Only the first match is taken, so later Type parameters are left for later
                    // slots.
                    break;
                }
            }

            // The filter is lazy: each call wraps the previous sequence, and the parameters are
            // only walked again when the resolve enumerates them. extractedArg is not changed
            // after the loop, so the captured value is the one that matched.
            return ((T)extractedArg?.Value, args.Where(arg => arg != extractedArg));
        }
    }
}
