/*
 * Builds the row view that LapSelector's item template creates for each lap item. Each row is a
 * Border around a Grid whose columns follow gridTable, holding a checkbox, the lap number, the lap
 * time, an optional start–end region label and a thin line underneath. A tap on the border sends
 * the row's bound item to SetSelectedItemCommand. The Normal and Selected visual states then
 * change the background and tick the checkbox, which they reach through a name scope registered on
 * the border. Platform helpers pick Mac Catalyst or WinUI values, and FindResource looks resources
 * up through the parent chain and then the application.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using GalriRa.Apex.Core.Configuration;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apex.Core.Resources;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace GalriRa.Apex.Core.Controls;

public partial class LapSelector : ContentView
{
    /// <summary>
    /// The factory delegate runs for each realized row, so every row gets its own view tree,
    /// triggers and name scope.
    /// </summary>
    private DataTemplate CreateLapItemTemplate() => new DataTemplate(CreateLapItemView);

    private View CreateLapItemView()
    {
        // The platform is read once per row; on platforms other than these two, neither branch
        // runs and the border keeps its default height and shape.
        bool isMacCatalyst = DeviceInfo.Platform == DevicePlatform.MacCatalyst;
        bool isWinUI = DeviceInfo.Platform == DevicePlatform.WinUI;

        var border = new Border { StrokeThickness = 0 };
        if (isMacCatalyst)
        {
            border.HeightRequest = 32;
        }
        else if (isWinUI)
        {
            border.HeightRequest = 35;
            border.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 5 };
        }

        var tap = new TapGestureRecognizer();
        // The command comes from this control, not from the row's item, while the "." parameter
        // passes the row's binding context, so the command receives the lap item itself.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(SetSelectedItemCommand), source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        border.GestureRecognizers.Add(tap);

        var normalState = new VisualState { Name = "Normal" };
        normalState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
        // TargetName "IsSelected" is resolved through the name scope registered at the end of this
        // method; without that registration this setter could not find the checkbox.
        normalState.Setters.Add(new Setter { TargetName = "IsSelected", Property = CheckBox.IsCheckedProperty, Value = false });

        var selectedState = new VisualState { Name = "Selected" };
        // The brush is looked up once, when the row is built; if the key is not found,
        // FindResource returns null and that null becomes the setter value.
        selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundProperty, Value = FindResource("SelectedListItemBackgroundBrush") });
        selectedState.Setters.Add(new Setter { TargetName = "IsSelected", Property = CheckBox.IsCheckedProperty, Value = true });

        var stateGroup = new VisualStateGroup { States = { normalState, selectedState } };
        VisualStateManager.SetVisualStateGroups(border, new VisualStateGroupList { stateGroup });

        // The grid ignores input so taps reach the border's recognizer. Row 0 takes the remaining
        // height for content, and row 1 is one unit tall for the separator line.
        var grid = new Grid
        {
            InputTransparent = true,
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1))),
        };
        // The columns are bound to gridTable's definitions, so every row lines up with the table's
        // columns.
        grid.SetBinding(Grid.ColumnDefinitionsProperty, new Binding(nameof(Grid.ColumnDefinitions), source: gridTable));

        var isSelected = new CheckBox
        {
            AutomationId = "LapSelector_Lap_CheckBox",
            StyleId = "IsSelected",
            InputTransparent = true,
            VerticalOptions = LayoutOptions.Center,
        };
        // SetOnPlatform takes the Mac Catalyst value first and the WinUI value second.
        SetOnPlatform(isSelected, View.HorizontalOptionsProperty, LayoutOptions.Start, LayoutOptions.Center);
        grid.Children.Add(isSelected);

        var lapNumber = new Label
        {
            AutomationId = "LapSelector_LapNumber_Label",
            StyleId = "LapNumber",
            VerticalOptions = LayoutOptions.Center,
        };
        Grid.SetColumn(lapNumber, 1);
        SetOnPlatform(lapNumber, View.HorizontalOptionsProperty, LayoutOptions.End, LayoutOptions.Start);

        // The two IsFastest triggers swap the content: false shows the plain Number with no
        // tooltip, and true clears Text, shows the formatted number with a star and adds the
        // tooltip.
        var notFastestTrigger = new DataTrigger(typeof(Label))
        {
            Binding = new Binding(nameof(LapItem.IsFastest)),
            Value = false,
        };
        notFastestTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding(nameof(LapItem.Number)) });
        notFastestTrigger.Setters.Add(new Setter { Property = ToolTipProperties.TextProperty, Value = null });
        lapNumber.Triggers.Add(notFastestTrigger);

        // On Mac Catalyst the star comes before the number ("★ 7"); on every other platform it
        // comes after ("7 ★").
        FormattedString? fastestText = null;
        if (!isMacCatalyst)
        {
            // WinUI (and any other platform) places the star after the number and Mac Catalyst
            // places it before.
            var star = new Span { Text = " ★" };
            // The star is accent-coloured only on Mac Catalyst and WinUI; on other platforms it
            // keeps the default colour.
            SetAccentColor(star);
            fastestText = new FormattedString { Spans = { CreateLapNumberSpan(lapNumber), star } };
        }
        else if (isMacCatalyst)
        {
            var star = new Span { Text = "★ " };
            SetAccentColor(star);
            fastestText = new FormattedString { Spans = { star, CreateLapNumberSpan(lapNumber) } };
        }

        var fastestTrigger = new DataTrigger(typeof(Label))
        {
            Binding = new Binding(nameof(LapItem.IsFastest)),
            Value = true,
        };
        fastestTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = null });
        fastestTrigger.Setters.Add(new Setter { Property = Label.FormattedTextProperty, Value = fastestText });
        fastestTrigger.Setters.Add(new Setter { Property = ToolTipProperties.TextProperty, Value = Strings.LapSelector_FastestLap_Tooltip });
        lapNumber.Triggers.Add(fastestTrigger);
        grid.Children.Add(lapNumber);

        var lapTime = new Label
        {
            AutomationId = "LapSelector_LapTime_Label",
            VerticalOptions = LayoutOptions.Center,
        };
        Grid.SetColumn(lapTime, 2);
        SetOnPlatform(lapTime, View.HorizontalOptionsProperty, LayoutOptions.End, LayoutOptions.Start);
        // The margin follows the matching header label, so the time sits under its column heading.
        lapTime.SetBinding(View.MarginProperty, new Binding(nameof(Label.Margin), source: labelHeaderTime));
        // The converter parameter is a TimeSpan custom format for minutes, seconds and hundredths.
        lapTime.SetBinding(Label.TextProperty, new Binding(
            "SourceTimeRegion.Duration",
            converter: FindResource("DynamicTimeSpanConverter") as IValueConverter,
            converterParameter: "mm\\:ss\\.ff"));
        grid.Children.Add(lapTime);

        var regionLabel = new Label
        {
            AutomationId = "LapSelector_Region_Label",
            StyleId = "RegionLabel",
            VerticalOptions = LayoutOptions.Center,
        };
        Grid.SetColumn(regionLabel, 3);
        SetOnPlatform(regionLabel, View.HorizontalOptionsProperty, LayoutOptions.End, LayoutOptions.Start);
        regionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IsLapRegionVisible), source: this));
        regionLabel.SetBinding(View.MarginProperty, new Binding(nameof(Label.Margin), source: labelHeaderRegion));

        // The separator's colour is bound to the label's TextColor so it matches the label in
        // every state.
        var regionSeparator = new Span { Text = " - " };
        regionSeparator.SetBinding(Span.TextColorProperty, new Binding(nameof(Label.TextColor), source: regionLabel));
        regionLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                CreateRegionSpan(regionLabel, "SourceTimeRegion.Start"),
                regionSeparator,
                CreateRegionSpan(regionLabel, "SourceTimeRegion.End"),
            },
        };
        grid.Children.Add(regionLabel);

        var rowLine = new ContentView();
        Grid.SetRow(rowLine, 1);
        // Row 1 spans three columns (checkbox, number, time) while the region is hidden, and four
        // when the region column is shown.
        rowLine.Triggers.Add(CreateRowLineTrigger(nameof(IsLapRegionVisible), false, Grid.ColumnSpanProperty, 3));
        rowLine.Triggers.Add(CreateRowLineTrigger(nameof(IsLapRegionVisible), true, Grid.ColumnSpanProperty, 4));
        // The line colour depends on whether the control is enabled. WinUI uses Transparent in
        // both cases, and other platforms get null from OnPlatform.
        rowLine.Triggers.Add(CreateRowLineTrigger(nameof(IsEnabled), false, VisualElement.BackgroundColorProperty,
            OnPlatform(FindResource("QualefenSteel"), Colors.Transparent)));
        rowLine.Triggers.Add(CreateRowLineTrigger(nameof(IsEnabled), true, VisualElement.BackgroundColorProperty,
            OnPlatform(FindResource("QualefenSlate"), Colors.Transparent)));
        grid.Children.Add(rowLine);

        // The names registered here must match the TargetName strings used by the visual state
        // setters above.
        var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(border, nameScope);
        ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("IsSelected", isSelected);
        ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("LapNumber", lapNumber);
        ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("RegionLabel", regionLabel);

        border.Content = grid;
        return border;
    }

    /// <summary>
    /// The span copies the label's TextColor, so the number keeps the label's colour inside the
    /// formatted text.
    /// </summary>
    private static Span CreateLapNumberSpan(Label lapNumber)
    {
        var span = new Span();
        span.SetBinding(Span.TextProperty, new Binding(nameof(LapItem.Number)));
        span.SetBinding(Span.TextColorProperty, new Binding(nameof(Label.TextColor), source: lapNumber));
        return span;
    }

    /// <summary>
    /// The multi-binding passes the start or end time together with the region's duration to the
    /// converter, using a minutes:seconds format.
    /// </summary>
    private Span CreateRegionSpan(Label regionLabel, string timePath)
    {
        var span = new Span();
        span.SetBinding(Span.TextColorProperty, new Binding(nameof(Label.TextColor), source: regionLabel));
        span.SetBinding(Span.TextProperty, new MultiBinding
        {
            Converter = FindResource("DynamicTimeSpanConverter") as IMultiValueConverter,
            ConverterParameter = "mm\\:ss",
            Bindings = { new Binding(timePath), new Binding("SourceTimeRegion.Duration") },
        });
        return span;
    }

    /// <summary>
    /// The binding source is this control, not the row's item, so every row reacts to control-level
    /// properties such as IsLapRegionVisible and IsEnabled.
    /// </summary>
    private DataTrigger CreateRowLineTrigger(string path, bool value, BindableProperty property, object? setterValue)
    {
        var trigger = new DataTrigger(typeof(ContentView))
        {
            Binding = new Binding(path, source: this),
            Value = value,
        };
        trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
        return trigger;
    }

    /// <summary>
    /// WinUI binds through AppThemeColor so the colour follows theme changes, while Mac Catalyst
    /// sets a fixed resource value once.
    /// </summary>
    private void SetAccentColor(Span span)
    {
        if (DeviceInfo.Platform == DevicePlatform.MacCatalyst)
        {
            span.SetValue(Span.TextColorProperty, FindResource("QualefenEarth"));
        }
        else if (DeviceInfo.Platform == DevicePlatform.WinUI && FindResource("ThemeColor_Accent") is AppThemeColor accent)
        {
            span.SetBinding(Span.TextColorProperty, accent.GetBinding());
        }
    }

    /// <summary>
    /// On platforms other than these two, the property is left unchanged.
    /// </summary>
    private static void SetOnPlatform(BindableObject target, BindableProperty property, object? macCatalyst, object? winUI)
    {
        if (DeviceInfo.Platform == DevicePlatform.MacCatalyst)
        {
            target.SetValue(property, macCatalyst);
        }
        else if (DeviceInfo.Platform == DevicePlatform.WinUI)
        {
            target.SetValue(property, winUI);
        }
    }

    /// <summary>
    /// Returns null on platforms other than Mac Catalyst and WinUI.
    /// </summary>
    private static object? OnPlatform(object? macCatalyst, object? winUI)
    {
        if (DeviceInfo.Platform == DevicePlatform.MacCatalyst)
        {
            return macCatalyst;
        }

        return DeviceInfo.Platform == DevicePlatform.WinUI ? winUI : null;
    }

    /// <summary>
    /// Walks up from this control through Parent and checks each VisualElement's own Resources, so
    /// the nearest definition wins. It then falls back to the application's resources and returns
    /// null when the key is found nowhere. Rows built before the control has a parent can only see
    /// this control's and the application's resources.
    /// </summary>
    private object? FindResource(string key)
    {
        for (Element? element = this; element != null; element = element.Parent)
        {
            if (element is VisualElement visual && visual.Resources.TryGetValue(key, out var value))
            {
                return value;
            }
        }

        if (Application.Current is { } application && application.Resources.TryGetValue(key, out var applicationValue))
        {
            return applicationValue;
        }

        return null;
    }
}
