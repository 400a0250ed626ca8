/*
 * Defines a CommunityToolkit popup whose visual content comes entirely from its paired XAML
 * markup.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Pages.Dialogs;

[ExcludeFromCodeCoverage(Justification = "GUI App")]
public partial class LoadingDialog : Popup
{
	public LoadingDialog()
	{
		// Loads the elements declared in the paired XAML into this popup.
		InitializeComponent();
	}
}
