using System.ComponentModel;
using Microsoft.Maui.Graphics;
using System.Diagnostics.CodeAnalysis;

using Qualefen.TimeRegions;

namespace GalriRa.UI.Controls;

/// <summary>
/// Represents a visual region based on the temporal state of an underlying region.
/// </summary>
/// <remarks>The TimeRegion class provides properties for binding to, and displaying, temporal data via
/// MVVM-friendly bindable properties. Changes to the Region property automatically update associated state properties,
/// such as RegionType, making it suitable for data-driven UI scenarios where visual representation must reflect the
/// state of an underlying region.</remarks>
[ExcludeFromCodeCoverage]
[DebuggerDisplay("Duration = {Region.Duration}")]
public class TimeRegion : ContentView
{
    /// <summary>
    /// Identifies the Region bindable property for the TimeRegion control.
    /// </summary>
    public static readonly BindableProperty RegionProperty = BindableProperty.Create(nameof(Region), typeof(ITimeRegion), typeof(TimeRegion), propertyChanged: (bindable, value, newValue) =>
    {
        ((TimeRegion)bindable).RegionType = (newValue as ITimeRegion)?.Type ?? TimeRegionType.None;
    });

    /// <summary>
    /// Identifies the IsBest bindable property for the TimeRegion control.
    /// </summary>
    public static readonly BindableProperty IsBestProperty = BindableProperty.Create(nameof(IsBest), typeof(bool), typeof(TimeRegion));

    /// <summary>
    /// Identifies the ForegroundColor bindable property for the TimeRegion control.
    /// </summary>
    public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(TimeRegion), Microsoft.Maui.Graphics.Colors.Black);

    /// <summary>
    /// Identifies the FontSize bindable property for the TimeRegion control.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TimeRegion), 6.0);

    /// <summary>
    /// Identifies the IsSelected bindable property for the TimeRegion control.
    /// </summary>
    public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TimeRegion), false);

    /// <summary>
    /// Identifies the RegionType bindable property key for the TimeRegion control.
    /// </summary>
    private static readonly BindablePropertyKey RegionTypeKey = BindableProperty.CreateReadOnly(nameof(RegionType), typeof(TimeRegionType), typeof(TimeRegion), TimeRegionType.None);

    /// <summary>
    /// Identifies the RegionType bindable property for the TimeRegion control.
    /// </summary>
    public static readonly BindableProperty RegionTypeProperty = RegionTypeKey.BindableProperty;

    /// <summary>
    /// Gets or sets the time region associated with this control.
    /// </summary>
    public ITimeRegion? Region
    {
        // Setting this also rewrites RegionType through the propertyChanged callback; assigning
        // null resets RegionType to None.
        get { return (ITimeRegion?)GetValue(RegionProperty); }
        set { SetValue(RegionProperty, value); }
    }

    /// <summary>
    /// Gets the type of time region, as defined by the <see cref="TimeRegionType"/> enumeration.
    /// </summary>
    public TimeRegionType RegionType
    {
        // Read-only to the outside because the setter needs the private RegionTypeKey; the Region
        // callback is the only writer, so it always follows Region.Type.
        get { return (TimeRegionType)GetValue(RegionTypeProperty); }
        // Writing through the key and not through RegionTypeProperty is required, because setting
        // a read-only bindable property by its public field throws.
        private set { SetValue(RegionTypeKey, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the current option is considered the best available.
    /// </summary>
    public bool IsBest
    {
        // Stored independently of Region and not derived from it, so a caller that changes Region
        // must update this as well.
        get { return (bool)GetValue(IsBestProperty); }
        set { SetValue(IsBestProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to render the foreground content of the control.
    /// </summary>
    [TypeConverter(typeof(GalriRa.UI.Converters.ColorConverter))]
    public Color ForegroundColor
    {
        // Black by default, the same default TextSwitch uses for its title and active colours.
        get { return (Color)GetValue(ForegroundColorProperty); }
        set { SetValue(ForegroundColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the font size, in points, to use when rendering text in the associated control.
    /// </summary>
    [TypeConverter(typeof(FontSizeConverter))]
    public double FontSize
    {
        // Same 6.0 default as the TextSwitch sizes; FontSizeConverter allows named sizes in XAML.
        get { return (double)GetValue(FontSizeProperty); }
        set { SetValue(FontSizeProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control is currently selected.
    /// </summary>
    public bool IsSelected
    {
        // The default of false is stated explicitly here, while IsBest leaves it implicit; both
        // still start as false.
        get { return (bool)GetValue(IsSelectedProperty); }
        set { SetValue(IsSelectedProperty, value); }
    }
}
