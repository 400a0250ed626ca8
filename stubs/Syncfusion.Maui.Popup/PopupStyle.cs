// Stand-in for Syncfusion.Maui.Popup.PopupStyle (package not served): the look of an SfPopup's
// box, header and footer. Only the members the program uses.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Popup;

public class PopupStyle : BindableObject
{
    public static readonly BindableProperty HeaderBackgroundProperty = BindableProperty.Create(nameof(HeaderBackground), typeof(Color), typeof(PopupStyle));

    public static readonly BindableProperty FooterBackgroundProperty = BindableProperty.Create(nameof(FooterBackground), typeof(Color), typeof(PopupStyle));

    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(PopupStyle));

    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(PopupStyle), 1d);

    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PopupStyle), new CornerRadius(0));

    public static readonly BindableProperty HeaderTextAlignmentProperty = BindableProperty.Create(nameof(HeaderTextAlignment), typeof(TextAlignment), typeof(PopupStyle), TextAlignment.Start);

    public Color? HeaderBackground
    {
        get => (Color?)GetValue(HeaderBackgroundProperty);
        set => SetValue(HeaderBackgroundProperty, value);
    }

    public Color? FooterBackground
    {
        get => (Color?)GetValue(FooterBackgroundProperty);
        set => SetValue(FooterBackgroundProperty, value);
    }

    public Color? Stroke
    {
        get => (Color?)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    public double StrokeThickness
    {
        get => (double)GetValue(StrokeThicknessProperty);
        set => SetValue(StrokeThicknessProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// The popup stand-in shows no header text, so this is only kept.
    /// </summary>
    public TextAlignment HeaderTextAlignment
    {
        get => (TextAlignment)GetValue(HeaderTextAlignmentProperty);
        set => SetValue(HeaderTextAlignmentProperty, value);
    }
}
