namespace GalriRa.UI.Styles.Controls.Settings;

/// <summary>
/// UI Resources Dictionary for Radio Settings Styles.
/// </summary>
public partial class RadioSettingsStylesDictionary : ResourceDictionary
{
	/// <summary>
	/// Builds the radio settings template and the implicit RadioSetting style.
	/// </summary>
	public RadioSettingsStylesDictionary()
	{
		// Loads the XAML, whose merged pill styles and converters must resolve first.
		this.InitializeComponent();
	}
}
