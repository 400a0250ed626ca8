/*
 * A bottom-sheet menu control built around a popup held in m_menuLayout, sized to the full screen
 * width. Everything flows through the two-way Show property. Setting it true opens the popup at
 * the bottom edge of the screen, and setting it false closes it. When the popup closes by itself,
 * or an item is tapped, Show is written back to false so the bound source stays in step. Dispose
 * detaches the Closed handler, and it does this only once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Converters;
using GalriRa.UI.Presentation;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Popup;

namespace GalriRa.UI.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
[ExcludeFromCodeCoverage]
public partial class BottomSheetMenu : ContentView, IDisposable
{
    /// <summary>
    /// Two-way binding lets the control push false back to the source when it closes itself. Every
    /// change runs through OnShowPropertyChanged.
    /// </summary>
    public static readonly BindableProperty ShowProperty =
        BindableProperty.Create(nameof(Show), typeof(bool), typeof(BottomSheetMenu), false, BindingMode.TwoWay, propertyChanged: OnShowPropertyChanged);

    /// <summary>
    /// The items and styling properties use OneTime binding, so each takes its bound value once and
    /// does not follow later source changes.
    /// </summary>
    public static readonly BindableProperty ItemsProperty =
        BindableProperty.Create(nameof(Items), typeof(IEnumerable<IBottomSheetMenuItem>),
            typeof(BottomSheetMenu), null, BindingMode.OneTime);

    public static readonly BindableProperty IconColorProperty =
        BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(BottomSheetMenu), Colors.Gray, BindingMode.OneTime);

    public static readonly BindableProperty TitleColorProperty =
        BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(BottomSheetMenu), Colors.Black, BindingMode.OneTime);

    public static readonly BindableProperty IconFontFamilyProperty =
        BindableProperty.Create(nameof(IconFontFamily), typeof(string), typeof(BottomSheetMenu), null, BindingMode.OneTime);

    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(int), typeof(BottomSheetMenu), 20, BindingMode.OneTime);

    /// <summary>
    /// MainDisplayInfo reports pixels, which are divided by its density to get device-independent
    /// units; it is read once per process, so rotation after startup is not reflected.
    /// </summary>
    private static readonly double s_screenHeight = DeviceDisplay.Current.MainDisplayInfo.Height / DeviceDisplay.Current.MainDisplayInfo.Density;

    /// <summary>
    /// Width uses the same pixel-to-unit conversion and is applied to the popup in the constructor
    /// so the sheet spans the screen.
    /// </summary>
    private static readonly double s_screenWidth = DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density;

    /// <summary>
    /// Guards Dispose so the Closed handler is removed only on the first call.
    /// </summary>
    private bool m_isDisposed;

    public BottomSheetMenu()
    {
        InitializeComponent();

        // Keeps Show in sync when the popup is dismissed by anything other than the Show property.
        m_menuLayout.Closed += m_menu_Closed;
        m_menuLayout.WidthRequest = s_screenWidth;
    }

    public bool Show
    {
        get => (bool)GetValue(ShowProperty);

        set => SetValue(ShowProperty, value);
    }

    public IEnumerable<IBottomSheetMenuItem> Items
    {
        get => (IEnumerable<IBottomSheetMenuItem>)GetValue(ItemsProperty);

        set => SetValue(ItemsProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color IconColor
    {
        get => (Color)GetValue(IconColorProperty);

        set => SetValue(IconColorProperty, value);
    }

    public string IconFontFamily
    {
        get => (string)GetValue(IconFontFamilyProperty);

        set => SetValue(IconFontFamilyProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color TitleColor
    {
        get => (Color)GetValue(TitleColorProperty);

        set => SetValue(TitleColorProperty, value);
    }

    [TypeConverter(typeof(FontSizeConverter))]
    public int FontSize
    {
        get => (int)GetValue(FontSizeProperty);

        set => SetValue(FontSizeProperty, value);
    }

    private static void OnShowPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BottomSheetMenu sheetMenu)
        {
            if (newValue is bool show && show)
            {
                // Opens at x 0 and y equal to the screen height in device units, which anchors the
                // sheet at the bottom. For example, 2400 px at density 3 gives y 800.
                sheetMenu.m_menuLayout.Show(0, s_screenHeight);
            }
            else
            {
                // Any value other than true closes the popup, including a non-bool value.
                sheetMenu.m_menuLayout.IsOpen = false;
            }
        }
    }

    /// <summary>
    /// Only managed cleanup happens here, so a call with disposing false does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_menuLayout.Closed -= m_menu_Closed;
        }
    }

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    private void m_menu_Closed(object sender, EventArgs e)
    {
        // MAUI raises no property change when Show is already false, so this does not loop back
        // into closing again.
        Show = false;
    }

    private void Item_Tapped(object sender, EventArgs e)
    {
        // A tap closes the sheet through the same Show path as an external close.
        Show = false;
    }
}
