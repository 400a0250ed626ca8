/*
 * Registers an implicit style coloring every Label and derived type, plus keyed size, bold,
 * suppressed-color and unit label styles.
 */
namespace GalriRa.UI.Styles.Controls.Labels;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
[global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Styles\\Controls\\Labels\\DefaultLabelStylesResourceDictionary.xaml")]
public class DefaultLabelStylesResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
	public DefaultLabelStylesResourceDictionary()
	{
		InitializeComponent();
	}

	/// <summary>
	/// UnitLabelStyle resolves SuppressedLabelStyle statically while building, so that style must
	/// be added first.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private void InitializeComponent()
	{
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension1 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		global::Microsoft.Maui.Controls.Setter __Setter1 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style1 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label));
		__Style1.ApplyToDerivedTypes = true;
		__Setter1.Property = global::Microsoft.Maui.Controls.Label.TextColorProperty;
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension2 = __MarkupExtension1;
		__MarkupExtension2.Key = "app-onbackground-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension3 = __MarkupExtension2;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext3_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext3_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(8, 32)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext3 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension3.ProvideValue((global::System.IServiceProvider)__mext3_serviceProvider);
		__Setter1.Value = __mext3;
		__Style1.Setters.Add(__Setter1);
		Add(__Style1);
		global::Microsoft.Maui.Controls.Setter __Setter3 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style3 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label));
		__Setter3.Property = global::Microsoft.Maui.Controls.Label.FontSizeProperty;
		__Setter3.Value = "16";
		__Setter3.Value = 16d;
		__Style3.Setters.Add(__Setter3);
		Add("HeaderLabelStyle", __Style3);
		global::Microsoft.Maui.Controls.Setter __Setter5 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style5 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label));
		__Setter5.Property = global::Microsoft.Maui.Controls.Label.FontAttributesProperty;
		__Setter5.Value = "Bold";
		__Setter5.Value = global::Microsoft.Maui.Controls.FontAttributes.Bold;
		__Style5.Setters.Add(__Setter5);
		Add("EmphasisLabelStyle", __Style5);
		global::Microsoft.Maui.Controls.Setter __Setter7 = new global::Microsoft.Maui.Controls.Setter();
		global::Microsoft.Maui.Controls.Style __Style7 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label));
		__Setter7.Property = global::Microsoft.Maui.Controls.Label.FontSizeProperty;
		__Setter7.Value = "13";
		__Setter7.Value = 13d;
		__Style7.Setters.Add(__Setter7);
		global::Microsoft.Maui.Controls.Setter __Setter8 = new global::Microsoft.Maui.Controls.Setter();
		__Setter8.Property = global::Microsoft.Maui.Controls.Label.TextColorProperty;
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension4 = new global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension();
		__MarkupExtension4.Key = "app-onprimarysuppressed-color";
		global::Microsoft.Maui.Controls.Xaml.DynamicResourceExtension __MarkupExtension5 = __MarkupExtension4;
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __mext5_serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		__mext5_serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(24, 32)));
		global::Microsoft.Maui.Controls.Internals.DynamicResource __mext5 = (global::Microsoft.Maui.Controls.Internals.DynamicResource)__MarkupExtension5.ProvideValue((global::System.IServiceProvider)__mext5_serviceProvider);
		__Setter8.Value = __mext5;
		__Style7.Setters.Add(__Setter8);
		Add("SuppressedLabelStyle", __Style7);
		global::Microsoft.Maui.Controls.Internals.NameScope __Scope2 = new global::Microsoft.Maui.Controls.Internals.NameScope();
		global::Microsoft.Maui.Controls.Internals.NameScope __Scope5 = new global::Microsoft.Maui.Controls.Internals.NameScope();
		global::Microsoft.Maui.Controls.Style __Style9 = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label));
		global::System.IServiceProvider serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
		global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider __esp_root = (global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider)serviceProvider;
		__esp_root.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider(new object[]
		{
			__Style9,
			this
		}, (global::System.Reflection.PropertyInfo)global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Microsoft.Maui.Controls.Style), "BasedOn"), new[]
		{
			__Scope5,
			__Scope2,
			__Scope2
		}, this));
		global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider __espv = (global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider)__esp_root.GetService(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget));
		__esp_root.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IReferenceProvider), __espv);
		__esp_root.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IRootObjectProvider), __espv);
		__esp_root.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), (object)new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider((global::System.Xml.IXmlLineInfo)new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(28, 51)));
		global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension __MarkupExtension6 = new global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension();
		__MarkupExtension6.Key = "SuppressedLabelStyle";
		global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension __MarkupExtension7 = __MarkupExtension6;
		__MarkupExtension7.Key = "SuppressedLabelStyle";
		__Style9.BasedOn = (global::Microsoft.Maui.Controls.Style)__MarkupExtension7.ProvideValue(serviceProvider);
		global::Microsoft.Maui.Controls.Setter __Setter11 = new global::Microsoft.Maui.Controls.Setter();
		__Setter11.Property = global::Microsoft.Maui.Controls.Label.FontSizeProperty;
		__Setter11.Value = "10";
		__Setter11.Value = 10d;
		__Style9.Setters.Add(__Setter11);
		global::Microsoft.Maui.Controls.Setter __Setter12 = new global::Microsoft.Maui.Controls.Setter();
		__Setter12.Property = global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty;
		__Setter12.Value = "End";
		__Setter12.Value = global::Microsoft.Maui.TextAlignment.End;
		__Style9.Setters.Add(__Setter12);
		Add("UnitLabelStyle", __Style9);
	}
}
