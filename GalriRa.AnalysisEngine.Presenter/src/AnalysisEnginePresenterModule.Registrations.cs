/*
 * Registers the presenter's data contexts, requesters, repositories, configurations, playback
 * parts and view models with an Autofac container so they can be resolved by interface. Most types
 * map one class to one interface with Autofac's default of a new instance per resolve. The session
 * is shared per lifetime scope, and two calculators are container-wide singletons. Many services
 * are paired with a generated factory delegate, so consumers can create instances at run time and
 * still get injected dependencies. Nothing is registered until a container builder loads the
 * module.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Autofac;
using Autofac.Builder;
using Autofac.Core;

using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;
using GalriRa.AnalysisEngine.Presenter.Data;
using GalriRa.AnalysisEngine.Presenter.Playback;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.Statistics;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.AnalysisEngine.Presenter.ViewModels;

using Qualefen.Data;
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter;

/// <summary>
/// Autofac calls Load when this module is added to a ContainerBuilder, for example through
/// RegisterModule, so a host pulls in every presenter type with one call.
/// </summary>
public class AnalysisEnginePresenterModule : Module
{
	[ExcludeFromCodeCoverage]
	protected override void Load(ContainerBuilder builder)
	{
		// The builder is checked before any registration, so a null builder fails here with the
		// parameter name rather than partway through.
		if (builder == null)
		{
			throw new ArgumentNullException(nameof(builder));
		}

		base.Load(builder);

		builder.RegisterType<ChannelDataContext>()
			.As<IChannelDataContext>();

		// The generated factory resolves a new IChannelDataContext each time the delegate is
		// invoked. It passes the delegate's arguments on as parameters for constructor values the
		// container cannot supply itself.
		builder.RegisterGeneratedFactory<ChannelDataContextFactory>(new TypedService(typeof(IChannelDataContext)));

		builder.RegisterType<ColorOverrideRecord>()
			.As<IColorOverrideRecord>();


		builder.RegisterType<OutingDataContext>()
			.As<IOutingDataContext>();

		builder.RegisterType<OutingDataSpanContext>()
			.As<IOutingDataSpanContext>();

		builder.RegisterGeneratedFactory<OutingDataContextFactory>(new TypedService(typeof(IOutingDataContext)));

		builder.RegisterType<VectorChannelDataContext>()
			.As<IVectorChannelDataContext>();

		builder.RegisterGeneratedFactory<VectorChannelDataContextFactory>(new TypedService(typeof(IVectorChannelDataContext)));

		builder.RegisterType<ChannelComparisonDataContext>()
			.As<IChannelComparisonDataContext>();

		builder.RegisterType<StatisticComparisonDataContext>()
			.As<IStatisticComparisonDataContext>();

		builder.RegisterType<ComparisonMeasurement>()
			.As<IComparisonMeasurement>();

		// ComparisonContextRepository appears in two separate registrations, so resolving each
		// interface creates its own instance. With the default per-dependency lifetime, no
		// repository state is shared between the two interfaces.
		builder.RegisterType<ComparisonContextRepository>()
			.As<IChannelComparisonContextRepository>();

		builder.RegisterType<ComparisonContextRepository>()
			.As<ISubRangeStatisticComparisonContextRepository>();

		// InstancePerLifetimeScope makes every component resolved within one scope share the same
		// session, while another scope gets its own. The other registrations here create a fresh
		// instance per resolve.
		builder.RegisterType<AnalysisSession>()
			.As<IAnalysisSession>()
			.InstancePerLifetimeScope();

		builder.RegisterType<ChannelInstantaneousValueRequester>()
			.As<IChannelValueRequester>();

		builder.RegisterType<ChannelRequesterRepository>()
			.As<IChannelRequesterRepository>();

		builder.RegisterGeneratedFactory<ChannelRequesterRepositoryFactory>(new TypedService(typeof(IChannelRequesterRepository)));

		// This registration is exposed only under ChannelDataUnitConfigurationFactory itself. The
		// lambda builds each ChannelDataUnitConfiguration with new from the three tag values, so
		// that configuration is not resolved from the container and receives no injected
		// dependencies.
		builder.Register(c =>
		{
			return new ChannelDataUnitConfigurationFactory(
				(tag, aliasedTag, unitTag) => new ChannelDataUnitConfiguration(tag, aliasedTag, unitTag));
		});

		builder.RegisterType<ChannelTimeSeriesCalculatedIntervalConfiguration>()
			.As<IChannelTimeSeriesCalculatedIntervalConfiguration>();

		builder.RegisterType<ChannelTimeSeriesIntervalConfiguration>()
			.As<IChannelTimeSeriesIntervalConfiguration>();

		builder.RegisterType<VectorChannelInstantaneousValueRequester>()
			.As<IVectorChannelValueRequester>();

		builder.RegisterGeneratedFactory<VectorChannelValueRequesterFactory>(new TypedService(typeof(IVectorChannelValueRequester)));

		builder.RegisterType<VectorChannelRequesterRepository>()
			.As<IVectorChannelRequesterRepository>();

		builder.RegisterGeneratedFactory<VectorChannelRequesterRepositoryFactory>(new TypedService(typeof(IVectorChannelRequesterRepository)));

		builder.RegisterType<VectorChannelUnitsConfiguration>()
			.As<IVectorChannelUnitsConfiguration>();

		builder.RegisterGeneratedFactory<VectorChannelUnitsConfigurationFactory>(new TypedService(typeof(IVectorChannelUnitsConfiguration)));

		builder.RegisterType<PercentageStatisticRequester>()
			.As<IPercentageStatisticRequester>();

		builder.RegisterType<StatisticRequester>()
			.As<IStatisticRequester>();

		builder.RegisterGeneratedFactory<StatisticRequesterFactory>(new TypedService(typeof(IStatisticRequester)));

		builder.RegisterType<StatisticConfiguration>()
			.As<IStatisticConfiguration>();

		builder.RegisterGeneratedFactory<StatisticConfigurationFactory>(new TypedService(typeof(IStatisticConfiguration)));

		builder.RegisterType<StatisticRequesterRepository>()
			.As<IStatisticRequesterRepository>();

		builder.RegisterGeneratedFactory<StatisticRequesterRepositoryFactory>(new TypedService(typeof(IStatisticRequesterRepository)));

		// The same generic interface is closed over two measurement types. A request for
		// IChannelTimeSeriesRequester<IMeasurement> yields ChannelTimeSeriesRequester, and one for
		// IVectorMeasurement yields VectorChannelTimeSeriesRequester. The two factories below
		// follow the same split.
		builder.RegisterType<ChannelTimeSeriesRequester>()
			.As<IChannelTimeSeriesRequester<IMeasurement>>();

		builder.RegisterType<VectorChannelTimeSeriesRequester>()
			.As<IChannelTimeSeriesRequester<IVectorMeasurement>>();
			
		builder.RegisterGeneratedFactory<ChannelTimeSeriesRequesterFactory>(new TypedService(typeof(IChannelTimeSeriesRequester<IMeasurement>)));
		builder.RegisterGeneratedFactory<VectorChannelTimeSeriesRequesterFactory>(new TypedService(typeof(IChannelTimeSeriesRequester<IVectorMeasurement>)));

		builder.RegisterType<VectorChannelTimeSeriesConfiguration>()
			.As<IVectorChannelTimeSeriesConfiguration>();

		builder.RegisterGeneratedFactory<VectorChannelTimeSeriesConfigurationFactory>(new TypedService(typeof(IVectorChannelTimeSeriesConfiguration)));

		builder.RegisterType<ChannelInstantaneousComparisonValueRequester>()
			.As<IChannelComparisonValueRequester>();

		builder.RegisterType<ChannelComparisonRequesterRepository>()
			.As<IChannelComparisonRequesterRepository>();

		builder.RegisterType<ChannelComparisonConfiguration>()
			.As<IChannelComparisonConfiguration>();

        builder.RegisterType<ChannelComparisonConfiguration>()
            .As<IChannelComparisonConfiguration>();

        builder.RegisterType<StatisticComparisonValueRequester>()
			.As<IStatisticComparisonValueRequester>();

        builder.RegisterType<StatisticComparisonRequesterRepository>()
			.As<IStatisticComparisonRequesterRepository>();

		builder.RegisterType<StatisticComparisonConfiguration>()
			.As<IStatisticComparisonConfiguration>();

        builder.RegisterType<SingleStatisticDisplayProperties>()
            .As<ISingleStatisticDisplayProperties>();
		builder.RegisterType<RangeStatisticDisplayProperties>()
            .As<IRangeStatisticDisplayProperties>();

		// One registration exposes DefaultDriver under both interfaces. Because it is per
		// dependency, resolving IPlayable and IDefaultDriver still gives two separate drivers.
		builder.RegisterType<DefaultDriver>()
					.As<IPlayable>()
					.As<IDefaultDriver>();

		builder.RegisterGeneratedFactory<DefaultDriverFactory>(new TypedService(typeof(IDefaultDriver)));

		builder.RegisterType<PlaybackController>()
			.As<IPlaybackController>();

        builder.RegisterType<PlaybackPositionCalculator>()
			.As<IPlaybackPositionCalculator>();

		builder.RegisterGeneratedFactory<PlaybackPositionCalculatorFactory>(new TypedService(typeof(IPlaybackPositionCalculator)));

        // SingleInstance keeps one calculator for the root container. The generated factory below
        // therefore returns that same instance on every call, and its arguments only take effect
        // when the instance is first created.
        builder.RegisterType<PlaybackStepCalculator>()
            .As<IPlaybackStepCalculator>()
			.SingleInstance();

        builder.RegisterGeneratedFactory<PlaybackStepCalculatorFactory>(new TypedService(typeof(IPlaybackStepCalculator)));

        builder.RegisterType<ChannelValueViewModel>()
			.As<IChannelViewModel>();

		builder.RegisterGeneratedFactory<ChannelViewModelFactory>(new TypedService(typeof(IChannelViewModel)));

		builder.RegisterType<ChannelGroupViewModel>()
			.As<IChannelGroupViewModel>();

		builder.RegisterGeneratedFactory<ChannelGroupViewModelFactory>(new TypedService(typeof(IChannelGroupViewModel)));

		builder.RegisterType<ChannelValueComparisonViewModel>()
			.As<IChannelValueComparisonViewModel>();

		// This is an open generic registration. Resolving IChannelValueComparisonGroupViewModel<T>
		// for any T builds ChannelValueComparisonGroupViewModel<T> with the same type argument.
		builder.RegisterGeneric(typeof(ChannelValueComparisonGroupViewModel<>))
			.As(typeof(IChannelValueComparisonGroupViewModel<>));

		builder.RegisterType<SubRangeStatisticComparisonGroupViewModel>()
			.As<ISubRangeStatisticComparisonGroupViewModel>();

		builder.RegisterType<SubRangeStatisticViewModel>()
			.As<ISubRangeStatisticViewModel>();

		builder.RegisterGeneratedFactory<SubRangeStatisticViewModelFactory>(new TypedService(typeof(ISubRangeStatisticViewModel)));

		builder.RegisterType<SubRangeStatisticComparisonViewModel>()
			.As<ISubRangeStatisticComparisonViewModel>();

		builder.RegisterType<PlaybackViewModel>()
			.As<IPlaybackViewModel>();

		builder.RegisterType<PrimaryTimeRegionsViewModel>()
			.As<IPrimaryTimeRegionsViewModel>();

		builder.RegisterType<WeightedTimeRegionViewModel>()
			.As<IWeightedTimeRegionViewModel>();

		builder.RegisterType<DataDomainTimeMap>()
			.As<IDataDomainTimeMap>();

		builder.RegisterType<AnalysisOutingsTrackErrorStates>()
			.As<IAnalysisOutingsTrackErrorStates>();

		builder.RegisterType<AnalysisTrackErrorStatesSession>()
			.As<IAnalysisTrackErrorStatesSession>();

		// One shared calculator serves every consumer. It is created once per container and kept
		// until the container is disposed.
		builder.RegisterType<CircularAreaCalculator>()
            .As<ICircularAreaCalculator>()
			.SingleInstance();
	}
}
