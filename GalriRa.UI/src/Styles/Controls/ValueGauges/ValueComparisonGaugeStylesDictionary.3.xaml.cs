/*
 * Builds, in code, the visual tree for a gauge: a tappable title above a row showing a current
 * value and a reference value, separated by a short localized "versus" word. Every dynamic
 * property (texts, font sizes, colors, tap command and parameter) is bound to the templated
 * parent, so the tree only shows data when it is used as a control template. Elements are created
 * first, then configured and nested top to bottom, and the root StackLayout is returned as object.
 */
namespace GalriRa.UI.Styles.Controls.ValueGauges;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
{
    /// <summary>
    /// Each call creates a fresh tree; nothing is cached or shared between calls.
    /// </summary>
    private static object LoadValueComparisonGaugeTemplate()
    {
        var tapGestureRecognizer = new TapGestureRecognizer();
        var titleLabel = new Label();
        var currentValueColumn = new ColumnDefinition();
        var versusColumn = new ColumnDefinition();
        var referenceValueColumn = new ColumnDefinition();
        var currentValueLabel = new Label();
        // Read once while building and assigned as plain text, so this label does not follow later
        // changes to the resource culture.
        string versusText = global::GalriRa.UI.Resources.ValueComparisonGaugeStylesDictionary_VersusShorthand;
        var versusLabel = new Label();
        var referenceValueLabel = new Label();
        var valuesGrid = new Grid();
        var rootLayout = new StackLayout();

        rootLayout.Margin = new Thickness(0.0);
        rootLayout.Orientation = StackOrientation.Vertical;
        rootLayout.Padding = new Thickness(0.0);
        rootLayout.Spacing = 0.0;

        // The recognizer sits on the root layout, not the title label, so a tap anywhere in the
        // gauge, values row included, runs the templated parent's command.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TitleTappedCommand", source: RelativeBindingSource.TemplatedParent));
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("TitleTappedCommandParameter", source: RelativeBindingSource.TemplatedParent));
        rootLayout.GestureRecognizers.Add(tapGestureRecognizer);

        titleLabel.SetBinding(Label.FontAttributesProperty, new Binding("TitleFontAttributes", source: RelativeBindingSource.TemplatedParent));
        titleLabel.SetBinding(Label.FontSizeProperty, new Binding("TitleFontSize", source: RelativeBindingSource.TemplatedParent));
        titleLabel.HorizontalTextAlignment = TextAlignment.Start;
        titleLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
        titleLabel.SetBinding(Label.TextProperty, new Binding("TitleWithUnitAbbreviation", source: RelativeBindingSource.TemplatedParent));
        // A dynamic resource lookup, so replacing this key at runtime, for example on a theme
        // switch, recolors the title.
        titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
        titleLabel.VerticalOptions = LayoutOptions.Center;
        rootLayout.Children.Add(titleLabel);

        // Both value columns are star-sized and the middle one auto-sized, so the two values split
        // the remaining width equally with the versus word between them.
        valuesGrid.ColumnSpacing = 6.0;
        valuesGrid.HorizontalOptions = LayoutOptions.Center;
        currentValueColumn.Width = GridLength.Star;
        valuesGrid.ColumnDefinitions.Add(currentValueColumn);
        versusColumn.Width = GridLength.Auto;
        valuesGrid.ColumnDefinitions.Add(versusColumn);
        referenceValueColumn.Width = GridLength.Star;
        valuesGrid.ColumnDefinitions.Add(referenceValueColumn);

        Grid.SetColumn(currentValueLabel, 0);
        currentValueLabel.SetBinding(Label.FontSizeProperty, new Binding("CurrentValueFontSize", source: RelativeBindingSource.TemplatedParent));
        // Right-aligned here and left-aligned for the reference value, so both numbers sit against
        // the central versus label.
        currentValueLabel.HorizontalTextAlignment = TextAlignment.End;
        currentValueLabel.LineBreakMode = LineBreakMode.TailTruncation;
        currentValueLabel.SetBinding(Label.TextProperty, new Binding("CurrentValue", source: RelativeBindingSource.TemplatedParent));
        currentValueLabel.SetBinding(Label.TextColorProperty, new Binding("CurrentValueColor", source: RelativeBindingSource.TemplatedParent));
        currentValueLabel.VerticalOptions = LayoutOptions.Center;
        // Both value labels request 100 each, so the centered row asks for about 100 + 6 + versus
        // width + 6 + 100; longer values are cut by tail truncation.
        currentValueLabel.WidthRequest = 100.0;
        valuesGrid.Children.Add(currentValueLabel);

        Grid.SetColumn(versusLabel, 1);
        // The Micro named size keeps the versus word smaller than the bound value font size.
        versusLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
        versusLabel.HorizontalOptions = LayoutOptions.Center;
        versusLabel.Text = versusText;
        versusLabel.VerticalOptions = LayoutOptions.Center;
        valuesGrid.Children.Add(versusLabel);

        Grid.SetColumn(referenceValueLabel, 2);
        referenceValueLabel.SetBinding(Label.FontSizeProperty, new Binding("CurrentValueFontSize", source: RelativeBindingSource.TemplatedParent));
        referenceValueLabel.HorizontalTextAlignment = TextAlignment.Start;
        referenceValueLabel.LineBreakMode = LineBreakMode.TailTruncation;
        referenceValueLabel.SetBinding(Label.TextProperty, new Binding("ReferenceValue", source: RelativeBindingSource.TemplatedParent));
        referenceValueLabel.SetBinding(Label.TextColorProperty, new Binding("ReferenceValueColor", source: RelativeBindingSource.TemplatedParent));
        referenceValueLabel.VerticalOptions = LayoutOptions.Center;
        referenceValueLabel.WidthRequest = 100.0;
        valuesGrid.Children.Add(referenceValueLabel);

        rootLayout.Children.Add(valuesGrid);
        return rootLayout;
    }
}
