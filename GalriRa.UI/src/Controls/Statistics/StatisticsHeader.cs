using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls.Statistics;

/// <summary>
/// Represents a custom header control for displaying a title in a templated view.
/// </summary>
/// <remarks>The StatisticsHeader control is designed for use within a templated UI scenario, providing a
/// bindable title property and color for customizable header display. Use this control to show a header with
/// configurable text and color in your application's layout.</remarks>
public class StatisticsHeader : TemplatedView
{
    /// <summary>
    /// Initializes a new instance of the StatisticsHeader class.
    /// </summary>
    /// <remarks>Use this class to customize the display of statistical information in your application's
    /// UI. The header can be bound to data sources and styled to fit your application's design.</remarks>
    public StatisticsHeader()
    {
    }

    /// <summary>
    /// Gets or sets the text displayed in the user interface.
    /// </summary>
    public string Text
    {
        // Defaults to null, so the header shows no text until a value is set or bound. The
        // property binds two-way by default, so a value set here is written back to a bound
        // source.
        get { return (string)GetValue(StatisticsHeader.TextProperty); }
        set { SetValue(StatisticsHeader.TextProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to display the text in the control.
    /// </summary>
    public Color TextColor
    {
        // Defaults to black when nothing is set or bound. Values set here are written back to a
        // bound source because the property binds two-way by default.
        get { return (Color)GetValue(StatisticsHeader.TextColorProperty); }
        set { SetValue(StatisticsHeader.TextColorProperty, value); }
    }

    /// <summary>
    /// Identifies the Text bindable property, which represents the textual content to be displayed.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
       nameof(Text),
       typeof(string),
       typeof(StatisticsHeader),
       null,
       BindingMode.TwoWay);

    /// <summary>
    /// Identifies the TextColor bindable property, which represents the color of the statistics header text.
    /// </summary>
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
      nameof(TextColor),
      typeof(Color),
      typeof(StatisticsHeader),
       Colors.Black,
       BindingMode.TwoWay);
}
