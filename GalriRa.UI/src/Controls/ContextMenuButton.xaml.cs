using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Converters;
using GalriRa.UI.Presentation;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
[ExcludeFromCodeCoverage]
public partial class ContextMenuButton : StackLayout
{
    /// <summary>
    /// The Items property
    /// </summary>
    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
        nameof(Items), typeof(IEnumerable<IContextMenuItem>), typeof(ContextMenuButton));

    /// <summary>
    /// The IconGlyph property
    /// </summary>
    public static readonly BindableProperty IconGlyphProperty = BindableProperty
        .Create(nameof(IconGlyph), typeof(string), typeof(ContextMenuButton), defaultValue: "⋮");

    /// <summary>
    /// The IconColor property
    /// </summary>
    public static readonly BindableProperty IconColorProperty = BindableProperty
        .Create(nameof(IconColor), typeof(Color), typeof(ContextMenuButton), defaultValue: Colors.Gray);

    /// <summary>
    /// The IconFontFamily property
    /// </summary>
    public static readonly BindableProperty IconFontFamilyProperty = BindableProperty
        .Create(nameof(IconFontFamily), typeof(string), typeof(ContextMenuButton));

    /// <summary>
    /// The Size property
    /// </summary>
    public static readonly BindableProperty SizeProperty = BindableProperty
        .Create(nameof(Size), typeof(double), typeof(ContextMenuButton), defaultValue: 30d);

    /// <summary>
    /// Style applied to the inner ContextMenu. When unset, the menu gets no style from this
    /// control.
    /// </summary>
    public static readonly BindableProperty ContextMenuStyleProperty = BindableProperty
        .Create(nameof(ContextMenuStyle), typeof(Style), typeof(ContextMenuButton));

    /// <summary>
    /// The RelativeView property
    /// </summary>
    public static readonly BindableProperty RelativeViewProperty = BindableProperty
        .Create(nameof(RelativeView), typeof(View), typeof(ContextMenuButton),
            propertyChanged: (bindable, oldValue, newValue) =>
                ((ContextMenuButton)bindable).OnRelativeViewPropertyChanged((View)newValue));

    /// <summary>
    /// The IsHorizontal property
    /// </summary>
    public static readonly BindableProperty IsHorizontalProperty = BindableProperty
        .Create(nameof(IsHorizontal), typeof(bool), typeof(ContextMenuButton), defaultValue: false);

    /// <summary>
    /// Intialises new instance of <see cref="ContextMenuButton"/>
    /// </summary>
    public ContextMenuButton()
    {
        // Named elements such as m_menu and m_button exist only after InitializeComponent, so it
        // must run before anything that touches them.
        InitializeComponent();
        // The property-changed callback does not fire for the default null value, so this call is
        // what points the menu at the button until a RelativeView is set.
        OnRelativeViewPropertyChanged(null);
    }

    /// <summary>
    /// Gets or sets the context menu items
    /// </summary>
    public IEnumerable<IContextMenuItem> Items
    {
        // Passed straight to the menu by binding; a null or empty sequence is handed on unchanged.
        get => (IEnumerable<IContextMenuItem>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    /// <summary>
    /// Gets or sets the icon glyph
    /// </summary>
    public string IconGlyph
    {
        get => (string)GetValue(IconGlyphProperty);
        set => SetValue(IconGlyphProperty, value);
    }

    /// <summary>
    /// Gets or sets the icon color
    /// </summary>
    [TypeConverter(typeof(ColorConverter))]
    public Color IconColor
    {
        get => (Color)GetValue(IconColorProperty);
        set => SetValue(IconColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the icon font family
    /// </summary>
    public string IconFontFamily
    {
        get => (string)GetValue(IconFontFamilyProperty);
        set => SetValue(IconFontFamilyProperty, value);
    }

    /// <summary>
    /// Gets or sets the size
    /// </summary>
    [TypeConverter(typeof(FontSizeConverter))]
    public double Size
    {
        // Drives the button's width, height and glyph size together, so a value of 30 gives a 30
        // by 30 button with a 30-point glyph.
        get => (double)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    /// <summary>
    /// Gets or sets the style passed through to the pop-up menu
    /// </summary>
    public Style ContextMenuStyle
    {
        get => (Style)GetValue(ContextMenuStyleProperty);
        set => SetValue(ContextMenuStyleProperty, value);
    }

    /// <summary>
    /// Gets or sets the relative view
    /// </summary>
    public View RelativeView
    {
        get => (View)GetValue(RelativeViewProperty);
        set => SetValue(RelativeViewProperty, value);
    }

    /// <summary>
    /// Gets or sets the horizontal state
    /// </summary>
    public bool IsHorizontal
    {
        get => (bool)GetValue(IsHorizontalProperty);
        set => SetValue(IsHorizontalProperty, value);
    }

    /// <summary>
    /// Sets the view the menu is positioned against, falling back to the button
    /// </summary>
    private void OnRelativeViewPropertyChanged(View? view)
    {
        // A null view, including clearing RelativeView later, always falls back to the button, so
        // the menu never has nothing to position against.
        m_menu.RelativeView = view ?? m_button;
    }

    /// <summary>
    /// Shows the context menu
    /// </summary>
    [ExcludeFromCodeCoverage]
    private void Button_Pressed(object sender, EventArgs e)
    {
        // Only ever sets Show to true; closing the menu is left to ContextMenu. Pressed fires on
        // touch-down rather than on release.
        m_menu.Show = true;
    }
}
