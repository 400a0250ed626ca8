/*
 * Declares a content view with two bindable properties: a sequence of switchable settings and a
 * style to apply to them. Neither property has a change callback, so the values are only stored
 * for bindings to read.
 */
using GalriRa.UI.Abstraction.Presentation;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public class SwitchableSettings : ContentView
{
    public SwitchableSettings()
    {
    }

    public IEnumerable<ISwitchableSetting>? Settings
    {
        get
        {
            return (IEnumerable<ISwitchableSetting>?)GetValue(SettingsProperty);
        }
        set
        {
            SetValue(SettingsProperty, value);
        }
    }

    public Style? SettingStyle
    {
        get
        {
            return (Style?)GetValue(SettingStyleProperty);
        }
        set
        {
            SetValue(SettingStyleProperty, value);
        }
    }

    /// <summary>
    /// Created without a default value, so Settings starts null until assigned or bound.
    /// </summary>
    public static readonly BindableProperty SettingsProperty = BindableProperty.Create(nameof(Settings), typeof(IEnumerable<ISwitchableSetting>), typeof(SwitchableSettings));

    public static readonly BindableProperty SettingStyleProperty = BindableProperty.Create(nameof(SettingStyle), typeof(Style), typeof(SwitchableSettings));
}
