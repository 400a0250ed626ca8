using GalriRa.Apex.Core.ViewModels.Pages.Dialogs;
using CommunityToolkit.Maui.Views;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Pages.Dialogs;

/// <summary>
/// Shows information about the application, including version, and a link to more information.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class About : Popup
{
    public About(AboutViewModel viewModel)
    {
        InitializeComponent();

        // Version text, link tap and close button all bind to this view model; without it they
        // show nothing and do nothing.
        BindingContext = viewModel;
    }
}
