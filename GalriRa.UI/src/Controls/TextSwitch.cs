using System.ComponentModel;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls;

/// <summary>
/// Represents a custom content view control that displays text representing a toggle switch state. The control shows
/// different text depending on its active state, and supports user interaction through commands.
/// </summary>
/// <remarks>TextSwitch provides a lightweight alternative to standard switch controls, allowing you to display
/// custom text for both active and inactive states. It is suitable for scenarios where you want textual feedback for a
/// toggle rather than a standard UI switch. The control supports MVVM data binding for its properties and commands,
/// making it well-suited for use in MVVM architectures.</remarks>
public class TextSwitch : ContentView
{
    /// <summary>
    /// Identifies the State bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(string), typeof(TextSwitch));

    /// <summary>
    /// Identifies the AlternativeState bindable property, which is used to specify an alternative state value for
    /// components that support state switching.
    /// </summary>
    public static readonly BindableProperty AlternativeStateProperty = BindableProperty.Create(nameof(AlternativeState), typeof(string), typeof(TextSwitch));

    /// <summary>
    /// Identifies the IsStateActive bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty IsStateActiveProperty = BindableProperty.Create(nameof(IsStateActive), typeof(bool), typeof(TextSwitch), true);

    /// <summary>
    /// Identifies the StateCommand bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty StateCommandProperty = BindableProperty.Create(nameof(StateCommand), typeof(Qualefen.Input.ICommand), typeof(TextSwitch));

    /// <summary>
    /// Identifies the AlternativeStateCommand bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty AlternativeStateCommandProperty = BindableProperty.Create(nameof(AlternativeStateCommand), typeof(Qualefen.Input.ICommand), typeof(TextSwitch));

    /// <summary>
    /// Identifies the StateFontSize bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty StateFontSizeProperty = BindableProperty.Create(nameof(StateFontSize), typeof(double), typeof(TextSwitch), 6.0);

    /// <summary>
    /// Identifies the ActiveStateColor bindable property for the TextSwitch control.
    /// </summary>
    [Obsolete("Use styling to achieve this instead (See: TextSwitchStylesDictionary)")]
    public static readonly BindableProperty ActiveStateColorProperty = BindableProperty.Create(nameof(ActiveStateColor), typeof(Color), typeof(TextSwitch), Microsoft.Maui.Graphics.Colors.Black);

    /// <summary>
    /// Identifies the InactiveStateColor bindable property for the TextSwitch control.
    /// </summary>
    [Obsolete("Use styling to achieve this instead (See: TextSwitchStylesDictionary)")]
    public static readonly BindableProperty InactiveStateColorProperty = BindableProperty.Create(nameof(InactiveStateColor), typeof(Color), typeof(TextSwitch), Microsoft.Maui.Graphics.Colors.Gray);

    /// <summary>
    /// Identifies the Title bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TextSwitch));

    /// <summary>
    /// Identifies the TitleColor bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(TextSwitch), Microsoft.Maui.Graphics.Colors.Black);

    /// <summary>
    /// Identifies the TitleFontSize bindable property for the TextSwitch control.
    /// </summary>
    public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(TextSwitch), 6.0);

    /// <summary>
    /// Gets or sets the current state of the text switch.
    /// </summary>
    public string State
    {
        // Without a default in StateProperty this can return null, so bound consumers should treat
        // the text as possibly absent.
        get { return (string)GetValue(StateProperty); }
        set { SetValue(StateProperty, value); }
    }

    /// <summary>
    /// Gets or sets the alternative display text for the state switch when the primary state is inactive.
    /// </summary>
    public string AlternativeState
    {
        // No default is registered, so this is null until set; when it stays null there is no text
        // for the inactive side unless a binding supplies one.
        get { return (string)GetValue(AlternativeStateProperty); }
        set { SetValue(AlternativeStateProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the state is currently active.
    /// </summary>
    public bool IsStateActive
    {
        // Defaults to true, so a fresh switch starts on State rather than AlternativeState until
        // something sets or binds this to false.
        get { return (bool)GetValue(IsStateActiveProperty); }
        set { SetValue(IsStateActiveProperty, value); }
    }

    /// <summary>
    /// Gets or sets the command associated with the state of the control.
    /// </summary>
    public Qualefen.Input.ICommand? StateCommand
    {
        // Nullable because no default command is registered; invoking it needs a null check, and
        // nothing in this class calls it.
        get { return (Qualefen.Input.ICommand?)GetValue(StateCommandProperty); }
        set { SetValue(StateCommandProperty, value); }
    }

    /// <summary>
    /// Gets or sets the command associated with the alternative state of the control.
    /// </summary>
    public Qualefen.Input.ICommand? AlternativeStateCommand
    {
        // Also null by default, and this class never calls it either, so any pairing with the
        // inactive state lives in the template or styles.
        get { return (Qualefen.Input.ICommand?)GetValue(AlternativeStateCommandProperty); }
        set { SetValue(AlternativeStateCommandProperty, value); }
    }

    /// <summary>
    /// Gets or sets the font size, in points, to use when rendering the text in the associated UI element.
    /// </summary>
    [TypeConverter(typeof(FontSizeConverter))]
    public double StateFontSize
    {
        // The 6.0 default is small compared with typical text sizes, so most usages are expected
        // to set this explicitly; FontSizeConverter lets XAML pass named sizes as well as numbers.
        get { return (double)GetValue(StateFontSizeProperty); }
        set { SetValue(StateFontSizeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to indicate the active state in the user interface.
    /// </summary>
    [TypeConverter(typeof(GalriRa.UI.Converters.ColorConverter))]
    [Obsolete("Use styling to achieve this instead (See: TextSwitchStylesDictionary)")]
    public Color ActiveStateColor
    {
        // Still readable and writable for older markup, but the Obsolete attribute steers new work
        // to styles; callers compiled against it get a warning, not an error.
        get { return (Color)GetValue(ActiveStateColorProperty); }
        set { SetValue(ActiveStateColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to indicate the inactive state in the user interface.
    /// </summary>
    [TypeConverter(typeof(GalriRa.UI.Converters.ColorConverter))]
    [Obsolete("Use styling to achieve this instead (See: TextSwitchStylesDictionary)")]
    public Color InactiveStateColor
    {
        // Defaults to Gray against Black for the active state, so the two states differ visibly
        // even when only the defaults are used.
        get { return (Color)GetValue(InactiveStateColorProperty); }
        set { SetValue(InactiveStateColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the title text displayed by the text switch control.
    /// </summary>
    public string Title
    {
        // No default is registered, so the title is null until set.
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to display the title text.
    /// </summary>
    [TypeConverter(typeof(GalriRa.UI.Converters.ColorConverter))]
    public Color TitleColor
    {
        // Uses the project's own ColorConverter, not the stock MAUI one, so the string forms
        // accepted in XAML depend on that converter.
        get { return (Color)GetValue(TitleColorProperty); }
        set { SetValue(TitleColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the font size, in points, for the title text.
    /// </summary>
    [TypeConverter(typeof(FontSizeConverter))]
    public double TitleFontSize
    {
        // Shares the 6.0 default with StateFontSize, so title and state text match in size unless
        // one of them is overridden.
        get { return (double)GetValue(TitleFontSizeProperty); }
        set { SetValue(TitleFontSizeProperty, value); }
    }
}
