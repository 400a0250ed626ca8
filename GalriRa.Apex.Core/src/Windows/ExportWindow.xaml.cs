/*
 * Hosts the export page in a window backed by its own dependency scope. The constructor creates
 * that scope, resolves a factory from it to build the view model from the initial settings, and
 * binds the view model to a freshly created page. On creation, the view model's initialization
 * starts in the background without being awaited. On destruction, uninitialization is awaited
 * before the view model and then the scope are disposed.
 */
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Initialization;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Pages;
using GalriRa.Apex.Core.Scope;
using GalriRa.Apex.Core.ViewModels.Pages;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS9113 // Parameter is unread.
#pragma warning disable CA1416

namespace GalriRa.Apex.Core.Windows;

[ExcludeFromCodeCoverage]
public partial class ExportWindow : Window
{
    private readonly ILifetimeScope m_exportScope;
    private readonly Owned<IExportViewModel> m_viewModel;

    public ExportWindow(ExportInitialSettings exportInitialSettings, Func<ExportPage> exportPageFactory, IExportWindowScopeFactory exportWindowScopeFactory)
    {
        InitializeComponent();

        m_exportScope = exportWindowScopeFactory.CreateScope();

        m_viewModel = m_exportScope.Resolve<ExportViewModelFactory>().Invoke(exportInitialSettings);

        Page = exportPageFactory.Invoke();
        Page.BindingContext = m_viewModel.Value;
    }

    protected override void OnCreated()
    {
        base.OnCreated();

        _ = Task.Run(async () => await m_viewModel.Value.InitializeAsync().ConfigureAwait(false));
    }

    protected override async void OnDestroying()
    {
        base.OnDestroying();

        await m_viewModel.Value.UninitializeAsync().ConfigureAwait(false);

        // The owned view model is released before the scope it was resolved from.
        m_viewModel.Dispose();
        m_exportScope.Dispose();
    }
}

#pragma warning restore CA1416
#pragma warning restore CS9113 // Parameter is unread.
