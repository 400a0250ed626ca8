using Microsoft.Maui.Controls;

using GalriRa.UI.Controls.Statistics;

namespace GalriRa.UI.Styles.Controls.Statistics;

/// <summary>
/// Describes the <see cref="ResourceDictionary"/> for <see
/// cref="HighlightedSingleStatisticCell"/>.
/// </summary>
public partial class HighlightedSingleStatisticCellStylesDictionary :
	ResourceDictionary
{
	/// <summary>
	/// Initializes a new instance of the <see
	/// cref="HighlightedSingleStatisticCellStylesDictionary"/> class.
	/// </summary>
	public HighlightedSingleStatisticCellStylesDictionary(
	)
	{
		// Loads the XAML-defined resources, including the merged default label styles that the
		// template's StaticResource lookups depend on.
		InitializeComponent();
	}
}
