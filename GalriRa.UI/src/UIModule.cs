using GalriRa.UI.Abstraction.Contexts;
using GalriRa.UI.Abstraction.Selection;
using GalriRa.UI.Abstraction.Services;
using GalriRa.UI.Calculators;
using GalriRa.UI.Contexts;
using GalriRa.UI.Controls;
using GalriRa.UI.Controls.Canvas;
using GalriRa.UI.Dialogs;
using GalriRa.UI.Grouping;
#if WINDOWS
using GalriRa.UI.Handlers.FeatureFrame;
using GalriRa.UI.Handlers.ViewPager;
#endif
using GalriRa.UI.Input;
using GalriRa.UI.Selection;
using GalriRa.UI.Services;
using GalriRa.UI.Sessions;
using GalriRa.UI.Sorting;
using GalriRa.UI.Statistics;
using GalriRa.UI.Threading;
using GalriRa.UI.Windowing;
using Autofac;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Input;
using Qualefen.Services;
using Qualefen.Sessions;
using Qualefen.Threading;
using Microsoft.Maui.Hosting;
using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI;

/// <summary>
/// Represents the Autofac module for configuring dependency injection within the UI layer of the application.
/// Responsible for registering services, dependencies, and components required for the UI functionality.
/// </summary>
[ExcludeFromCodeCoverage]
public class UIModule : Module, IDependencyService
{
    /// <summary>
    /// Assigned only by the build callback registered in Load, so it stays null until the container
    /// has been built.
    /// </summary>
    private ILifetimeScope m_scope = null!;

    /// <summary>
    /// Gets or sets the dependency service responsible for managing application-wide services and dependencies.
    /// Serves as the central access point for resolving core services.
    /// </summary>
    public static IDependencyService DependencyService { get; set; } = null!;

    /// <summary>
    /// Configures the MAUI handlers for the application, specifying custom handlers for various UI components.
    /// </summary>
    /// <param name="handlers">The collection of MAUI handlers to be configured.</param>
    public static void ConfigureMauiHandlers(IMauiHandlersCollection handlers)
    {
        // Maps each custom control to the handler that builds its native view; a control without
        // an entry here has no platform rendering.
#if WINDOWS
        handlers.AddHandler(typeof(FeatureFrame), typeof(FeatureFrameHandler));
        handlers.AddHandler(typeof(ViewPager), typeof(ViewPagerHandler));
        handlers.AddHandler<ModalWindow, ModalWindowHandler>();
#endif
    }

    /// <summary>
    /// Loads the module into the container.
    /// </summary>
    /// <param name="builder">The builder through which components can be registered.</param>
    protected override void Load([ValidatedNotNull] ContainerBuilder builder)
    {
        base.Load(builder);

        // Single instance, so every consumer shares one dispatcher; it holds no state and only
        // forwards to MainThread.
        builder.RegisterType<Dispatcher>().As<IDispatcher>().SingleInstance();
        builder.RegisterType<ModalProgressIndicator>().As<IModalProgressIndicator>();
        builder.RegisterType<SKCanvasViewWrapper>().As<ISKCanvasView>();
        builder.RegisterType<SKGLViewWrapper>().As<ISKGlView>();
        builder.RegisterType<DialogOption>().As<IDialogOption>();
        builder.RegisterType<ModalTextDialog>().As<IModalTextDialog>();
        builder.RegisterType<ModalTextDialogOption>().As<IModalTextDialogOption>();
        builder.RegisterType<TrajectoryPlaybackRenderer>().As<ITrajectoryPlaybackRenderer>();
        builder.RegisterType<TextRenderSizeCalculator>().As<ITextRenderSizeCalculator>().SingleInstance();
        builder.RegisterType<GroupDescriptor>().As<IGroupDescriptor>();
        // Command factory, notification service, device session and the highlight calculators are
        // container-wide singletons; the other registrations give a fresh instance per resolve.
        builder.RegisterType<CommandFactory>().As<ICommandFactory>().SingleInstance();
        builder.RegisterType<NotificationService>().As<INotificationService>().SingleInstance();
        builder.RegisterType<LoadingContext>().As<ILoadingContext>();
        // Open generic registration, so IExclusiveKey<X> resolves to ExclusiveKey<X> for any X
        // without a separate entry.
        builder.RegisterGeneric(typeof(ExclusiveKey<>)).As(typeof(IExclusiveKey<>));
        builder.RegisterType<DeviceSession>().As<IDeviceSession>().SingleInstance();
        builder.RegisterType<ComparerSortDescriptor>().As<IComparerSortDescriptor>();
        builder.RegisterType<PropertySortDescriptor>().As<IPropertySortDescriptor>();
        builder.RegisterType<HighlightedMaximumCellCalculator>().As<IHighlightedMaximumCellCalculator>().SingleInstance();
        builder.RegisterType<HighlightedMinimumCellCalculator>().As<IHighlightedMinimumCellCalculator>().SingleInstance();
        builder.RegisterType<SingleStatisticCell>().As<ISingleStatisticCell>();
        builder.RegisterType<RangeStatisticCell>().As<IRangeStatisticCell>();
        builder.RegisterType<StatisticsCollection>().As<IStatisticsCollection>();
        builder.RegisterType<SingleStatisticsRow>().As<ISingleStatisticsRow>();
        builder.RegisterType<RangeStatisticsRow>().As<IRangeStatisticsRow>();
        // The lifetime scope exists only after the container is built, so it is captured here
        // rather than during Load. MAUI's DependencyService, which the controls' parameterless
        // constructors call, resolves from the same scope until it ends.
        builder.RegisterBuildCallback(s =>
        {
            m_scope = s;
            Microsoft.Maui.Controls.Internals.DependencyResolver.ResolveUsing(type => s.ResolveOptional(type));
            s.CurrentScopeEnding += (_, _) => Microsoft.Maui.Controls.Internals.DependencyResolver.ResolveUsing(_ => null);
        });

        // Set while loading, before the container is built; calling Resolve in between returns
        // null because the scope is not yet captured.
        DependencyService = this;
    }

    /// <summary>
    /// Resolves the requested service instance.
    /// </summary>
    /// <typeparam name="T">The service type to resolve.</typeparam>
    /// <returns>The resolved service.</returns>
    [Obsolete("Resolve using UIModule.DependencyService instead.")]
    public T? Resolve<T>() where T : class => m_scope?.Resolve<T>();
}
