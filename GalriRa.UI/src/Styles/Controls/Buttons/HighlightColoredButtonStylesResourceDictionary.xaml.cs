/*
 * Registers "HighlightButtonStyle", taking background and border from "app-highlight-color" and
 * text from "app-onhighlight-color" as dynamic resources that track later changes.
 */
namespace GalriRa.UI.Styles.Controls.Buttons;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
[global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Styles\\Controls\\Buttons\\HighlightColoredButtonStylesResourceDictionary.xaml")]
public class HighlightColoredButtonStylesResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
	public HighlightColoredButtonStylesResourceDictionary()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Merging the primary-colored styles first makes their keys resolve here too.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private void InitializeComponent()
	{
		MergedDictionaries.Add(new global::GalriRa.UI.Styles.Controls.Buttons.PrimaryColoredButtonStylesResourceDictionary());
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension1 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension1.Key = "app-highlight-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension2 = __MarkupExtension1;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext2_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext2_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(12, 38)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext2 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension2.ProvideValue((global::System.IServiceProvider)__mext2_serviceProvider);
		global::Microsoft.Maui.Controls.Setter __Setter1 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style1 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Button));
		__Setter1.Property = global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty;
		__Setter1.Value = __mext2;
		__Style1.Setters.Add(__Setter1);
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension3 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension3.Key = "app-highlight-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension4 = __MarkupExtension3;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext4_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext4_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(13, 34)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext4 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension4.ProvideValue((global::System.IServiceProvider)__mext4_serviceProvider);
		global::Microsoft.Maui.Controls.Setter __Setter2 = new global::Microsoft.Maui.Controls.Setter();
		__Setter2.Property = global::Microsoft.Maui.Controls.Button.BorderColorProperty;
		__Setter2.Value = __mext4;
		__Style1.Setters.Add(__Setter2);
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension5 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension5.Key = "app-onhighlight-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension6 = __MarkupExtension5;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext6_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext6_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(14, 32)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext6 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension6.ProvideValue((global::System.IServiceProvider)__mext6_serviceProvider);
		global::Microsoft.Maui.Controls.Setter __Setter3 = new global::Microsoft.Maui.Controls.Setter();
		__Setter3.Property = global::Microsoft.Maui.Controls.Button.TextColorProperty;
		__Setter3.Value = __mext6;
		__Style1.Setters.Add(__Setter3);
		Add("HighlightButtonStyle", __Style1);
	}
}
