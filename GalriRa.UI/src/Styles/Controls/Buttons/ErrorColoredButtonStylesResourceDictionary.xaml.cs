/*
 * Registers three keyed Button styles whose colors are dynamic resources, so replacing
 * "app-error-color" or "app-onerror-color" later restyles buttons already using them.
 */
namespace GalriRa.UI.Styles.Controls.Buttons;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
[global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Styles\\Controls\\Buttons\\ErrorColoredButtonStylesResourceDictionary.xaml")]
public class ErrorColoredButtonStylesResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
	public ErrorColoredButtonStylesResourceDictionary()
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
		__MarkupExtension1.Key = "app-error-color";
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
		__MarkupExtension3.Key = "app-error-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension4 = __MarkupExtension3;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext4_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext4_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(13, 34)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext4 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension4.ProvideValue((global::System.IServiceProvider)__mext4_serviceProvider);
		global::Microsoft.Maui.Controls.Setter __Setter2 = new global::Microsoft.Maui.Controls.Setter();
		__Setter2.Property = global::Microsoft.Maui.Controls.Button.BorderColorProperty;
		__Setter2.Value = __mext4;
		__Style1.Setters.Add(__Setter2);
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension5 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension5.Key = "app-onerror-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension6 = __MarkupExtension5;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext6_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext6_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(14, 32)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext6 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension6.ProvideValue((global::System.IServiceProvider)__mext6_serviceProvider);
		global::Microsoft.Maui.Controls.Setter __Setter3 = new global::Microsoft.Maui.Controls.Setter();
		__Setter3.Property = global::Microsoft.Maui.Controls.Button.TextColorProperty;
		__Setter3.Value = __mext6;
		__Style1.Setters.Add(__Setter3);
		Add("ErrorButtonStyle", __Style1);
		global::Microsoft.Maui.Controls.Setter __Setter5 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style3 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Button));
		__Setter5.Property = global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty;
		__Setter5.Value = "Transparent";
		__Setter5.Value = global::Microsoft.Maui.Graphics.Colors.Transparent;
		__Style3.Setters.Add(__Setter5);
		global::Microsoft.Maui.Controls.Setter __Setter7 = new global::Microsoft.Maui.Controls.Setter();
		__Setter7.Property = global::Microsoft.Maui.Controls.Button.BorderColorProperty;
		__Setter7.Value = "Transparent";
		__Setter7.Value = global::Microsoft.Maui.Graphics.Colors.Transparent;
		__Style3.Setters.Add(__Setter7);
		global::Microsoft.Maui.Controls.Setter __Setter8 = new global::Microsoft.Maui.Controls.Setter();
		__Setter8.Property = global::Microsoft.Maui.Controls.Button.TextColorProperty;
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension7 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension7.Key = "app-error-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension8 = __MarkupExtension7;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext8_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext8_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(22, 32)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext8 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension8.ProvideValue((global::System.IServiceProvider)__mext8_serviceProvider);
		__Setter8.Value = __mext8;
		__Style3.Setters.Add(__Setter8);
		Add("ErrorBackgroundlessButtonStyle", __Style3);
		global::Microsoft.Maui.Controls.Setter __Setter9 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style5 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Button));
		__Setter9.Property = global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty;
		__Setter9.Value = "Transparent";
		__Setter9.Value = global::Microsoft.Maui.Graphics.Colors.Transparent;
		__Style5.Setters.Add(__Setter9);
		global::Microsoft.Maui.Controls.Setter __Setter11 = new global::Microsoft.Maui.Controls.Setter();
		__Setter11.Property = global::Microsoft.Maui.Controls.Button.BorderColorProperty;
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension9 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension9.Key = "app-error-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension10 = __MarkupExtension9;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext10_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext10_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(29, 34)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext10 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension10.ProvideValue((global::System.IServiceProvider)__mext10_serviceProvider);
		__Setter11.Value = __mext10;
		__Style5.Setters.Add(__Setter11);
		global::Microsoft.Maui.Controls.Setter __Setter13 = new global::Microsoft.Maui.Controls.Setter();
		__Setter13.Property = global::Microsoft.Maui.Controls.Button.TextColorProperty;
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension11 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension11.Key = "app-error-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension12 = __MarkupExtension11;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext12_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext12_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(30, 32)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext12 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension12.ProvideValue((global::System.IServiceProvider)__mext12_serviceProvider);
		__Setter13.Value = __mext12;
		__Style5.Setters.Add(__Setter13);
		Add("ErrorLineButtonStyle", __Style5);
	}
}
