/*
 * Code-behind that loads a compiled XAML resource dictionary when constructed.
 */
namespace GalriRa.UI.Styles.Controls.Statistics;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StatisticsHeaderStylesDictionary : ResourceDictionary
{
	public StatisticsHeaderStylesDictionary()
	{
		// Loads the XAML-defined resources; without it the dictionary stays empty.
		InitializeComponent();
	}
}
