/*
 * Binds the page to a view model resolved anew on each appearance, then disposes it and clears the
 * binding on disappearance, so no instance outlives one visit.
 */
using System.Diagnostics.CodeAnalysis;

using GalriRa.Apex.Core.ViewModels.DeveloperTesting;

using Autofac.Features.OwnedInstances;

using Qualefen.Services;

namespace GalriRa.Apex.Core.Pages.DeveloperTesting;

[ExcludeFromCodeCoverage]
public partial class DialogsTestingPage : ContentPage
{
    private Owned<DialogsTestingViewModel> m_dialogsTestingViewModel;

    public DialogsTestingPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Owned<T> makes the caller responsible for disposing the view model and the dependencies
        // resolved with it.
        m_dialogsTestingViewModel = App.Current.DependencyService.Resolve<Owned<DialogsTestingViewModel>>();

        BindingContext = m_dialogsTestingViewModel.Value;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // The null check covers a disappearance with no prior appearance.
        m_dialogsTestingViewModel?.Dispose();

        BindingContext = null;
    }
}
