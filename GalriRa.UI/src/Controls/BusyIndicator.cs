/*
 * An activity indicator that starts spinning when created and accepts text-style properties, so it
 * can be styled like a label: TextSize sets its requested height and TextColor sets its Color.
 */
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls;

/// <summary>
/// A running activity indicator; its text colour is the indicator's colour and its text size its
/// height.
/// </summary>
public class BusyIndicator : ActivityIndicator
{
    /// <summary>
    /// propertyChanged fires only on a change, so the -1 default never reaches HeightRequest;
    /// setting TextSize to 20 sets HeightRequest to 20.
    /// </summary>
    public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(BusyIndicator), -1d,
        propertyChanged: (bindable, _, newValue) => ((BusyIndicator)bindable).HeightRequest = (double)newValue);

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BusyIndicator),
        propertyChanged: (bindable, _, newValue) => ((BusyIndicator)bindable).Color = (Color)newValue);

    public BusyIndicator()
    {
        IsRunning = true;
    }

    [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
    public double TextSize
    {
        get => (double)GetValue(TextSizeProperty);
        set => SetValue(TextSizeProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }
}
