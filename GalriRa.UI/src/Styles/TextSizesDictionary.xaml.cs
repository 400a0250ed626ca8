/*
 * Resource dictionary whose entries load from its XAML when constructed.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Styles;

public partial class TextSizesDictionary : ResourceDictionary
{
	public TextSizesDictionary()
	{
		InitializeComponent();
	}
}
