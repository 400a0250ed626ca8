using GalriRa.UI.Presentation;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Controls.Settings;

/// <summary>
/// Represents a user interface element that enables users to select a single option from a set using radio buttons,
/// with support for a title, description, and selection change notifications.
/// </summary>
/// <remarks>Use this class to present a group of mutually exclusive options to the user in MAUI applications.
/// The control exposes bindable properties for title, description, items, and selection, allowing for flexible data
/// binding and customization. It is commonly used for scenarios such as user preferences or single-choice dialogs where
/// only one value can be selected at a time.</remarks>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RadioSetting : ContentView
{
    /// <summary>
    /// Identifies the Title bindable property, which represents the title of the radio setting.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
    nameof(Title),
    typeof(string),
    typeof(RadioSetting),
    null,
    BindingMode.TwoWay);

    /// <summary>
    /// Identifies the Description bindable property, which represents the description of the radio setting.
    /// </summary>
    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
    nameof(Description),
    typeof(string),
    typeof(RadioSetting),
    null,
    BindingMode.TwoWay);

    /// <summary>
    /// Identifies the ItemsSource bindable property for the RadioSetting control.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
    nameof(ItemsSource),
    typeof(IEnumerable<IRadioItem>),
    typeof(RadioSetting),
    null,
    BindingMode.TwoWay);

    /// <summary>
    /// Identifies the SelectedItem bindable property, which represents the currently selected item in the radio setting.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
    nameof(SelectedItem),
    typeof(IRadioItem),
    typeof(RadioSetting),
    null,
    BindingMode.TwoWay);

    /// <summary>
    /// Initializes a new instance of the RadioSetting class.
    /// </summary>
    public RadioSetting()
    {
    }

    /// <summary>
    /// Gets or sets the title text displayed at the top of the control.
    /// </summary>
    public string Title
    {
        // Defaults to null, and the property binds two-way by default like every property in this
        // control.
        get { return (string)GetValue(RadioSetting.TitleProperty); }
        set { SetValue(RadioSetting.TitleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the description text displayed with the radio setting.
    /// </summary>
    /// <remarks>Use this property to provide additional information or instructions to users about the radio
    /// setting's purpose. The description appears alongside options to assist with decision making.</remarks>
    public string Description
    {
        // Defaults to null, so a setting without a bound description shows no description text.
        get { return (string)GetValue(RadioSetting.DescriptionProperty); }
        set { SetValue(RadioSetting.DescriptionProperty, value); }
    }

    /// <summary>
    /// Gets or sets the collection of items displayed as selectable options in the radio group.
    /// </summary>
    /// <remarks>Use this property to provide the set of options that users can select. Items should implement
    /// the IRadioItem interface. If no items are set, the radio group will appear empty. The collection can be bound to
    /// a data source for dynamic updates.</remarks>
    public IEnumerable<IRadioItem> ItemsSource
    {
        // Defaults to null rather than an empty sequence, so code reading this property handles
        // null as well as an empty set of options. The collection is stored as given, not copied.
        get { return (IEnumerable<IRadioItem>)GetValue(RadioSetting.ItemsSourceProperty); }
        set { SetValue(RadioSetting.ItemsSourceProperty, value); }
    }

    /// <summary>
    /// Gets or sets the currently selected item in the radio button group.
    /// </summary>
    public IRadioItem SelectedItem
    {
        // Binds two-way by default, so a selection made in the control is written back to the
        // bound source. Nothing here checks that the item belongs to ItemsSource, so callers keep
        // that consistent.
        get { return (IRadioItem)GetValue(RadioSetting.SelectedItemProperty); }
        set { SetValue(RadioSetting.SelectedItemProperty, value); }
    }
}
