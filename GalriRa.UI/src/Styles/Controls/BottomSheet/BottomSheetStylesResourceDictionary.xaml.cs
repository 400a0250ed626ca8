/*
 * Code-behind for a compiled XAML resource dictionary of bottom-sheet styles; its constructor
 * loads the dictionary's resources through InitializeComponent.
 */
using Microsoft.Maui.Controls.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Styles.Controls.BottomSheet;

[XamlCompilation(XamlCompilationOptions.Compile)]
[ExcludeFromCodeCoverage]
public partial class BottomSheetStylesResourceDictionary : ResourceDictionary
{
	public BottomSheetStylesResourceDictionary()
	{
		InitializeComponent();
	}
}
