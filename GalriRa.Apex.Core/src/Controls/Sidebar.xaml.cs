/*
 * Builds the sidebar from its markup and binds it to its own view model.
 */
using GalriRa.Apex.Core.ViewModels.Controls;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Controls;

[ExcludeFromCodeCoverage]
public partial class Sidebar : ContentView
{
    public Sidebar()
    {
        InitializeComponent();

        // Setting this explicitly replaces any binding context the sidebar would otherwise inherit
        // from its parent.
        BindingContext = DependencyService.Resolve<ISidebarViewModel>();
    }
}
