/*
 * Shows an error popup whose XAML-defined layout binds to the ErrorViewModel passed to its
 * constructor.
 */
using CommunityToolkit.Maui.Views;

using GalriRa.Apex.Core.ViewModels.Pages.Dialogs;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Pages.Dialogs;

[ExcludeFromCodeCoverage]
public partial class Error : Popup
{
	public Error(ErrorViewModel viewModel)
	{
		InitializeComponent();
		// Elements built by InitializeComponent inherit this context, so their XAML bindings
		// resolve against the view model.
		this.BindingContext = viewModel;
	}
}
