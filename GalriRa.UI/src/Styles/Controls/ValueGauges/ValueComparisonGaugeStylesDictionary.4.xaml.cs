/*
 * Builds a new visual tree on each call: a zero-spacing vertical stack with a title label above a
 * two-column grid that shows the current value beside the delta. Text, font settings and value
 * colors come from TemplateBindings, so they follow the properties of the control the template is
 * applied to. A tap anywhere on the stack invokes that control's title command.
 */
#pragma warning disable
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {
    private sealed partial class ComparisonTemplateContent {
        internal object LoadDataTemplate() {
            StackLayout layout = new StackLayout {
                Margin = new Thickness(0.0),
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0.0),
                Spacing = 0.0
            };
            // Each instance gets its own name scope, so names registered inside one copy of the
            // template do not clash with those in other copies.
            NameScope.SetNameScope(layout, new NameScope());

            // The recognizer is on the stack, not on the title label, so a tap on the values row
            // also runs TitleTappedCommand.
            TapGestureRecognizer titleTap = new TapGestureRecognizer();
            titleTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("TitleTappedCommand"));
            titleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new TemplateBinding("TitleTappedCommandParameter"));
            layout.GestureRecognizers.Add(titleTap);

            Label titleLabel = new Label {
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.MiddleTruncation,
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetBinding(Label.FontAttributesProperty, new TemplateBinding("TitleFontAttributes"));
            titleLabel.SetBinding(Label.FontSizeProperty, new TemplateBinding("TitleFontSize"));
            titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("TitleWithUnitAbbreviation"));
            // A dynamic resource lets the title color follow a theme change of
            // "app-onbackground-color" without rebuilding the tree.
            titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
            layout.Children.Add(titleLabel);

            // The grid is centered and has two equal star columns. The current value is
            // right-aligned in column 0 and the delta is left-aligned in column 1, so both texts
            // meet at the 6-unit gap.
            Grid valuesGrid = new Grid {
                ColumnSpacing = 6.0,
                HorizontalOptions = LayoutOptions.Center
            };
            valuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            valuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Label currentValueLabel = new Label {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 100.0
            };
            Grid.SetColumn(currentValueLabel, 0);
            currentValueLabel.SetBinding(Label.FontSizeProperty, new TemplateBinding("CurrentValueFontSize"));
            currentValueLabel.SetBinding(Label.TextProperty, new TemplateBinding("CurrentValue"));
            currentValueLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("CurrentValueColor"));
            valuesGrid.Children.Add(currentValueLabel);

            Label deltaLabel = new Label {
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 100.0
            };
            Grid.SetColumn(deltaLabel, 1);
            // The delta reuses CurrentValueFontSize, so both numbers render at the same size, but
            // it uses ReferenceValueColor as its color.
            deltaLabel.SetBinding(Label.FontSizeProperty, new TemplateBinding("CurrentValueFontSize"));
            deltaLabel.SetBinding(Label.TextProperty, new TemplateBinding("Delta"));
            deltaLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("ReferenceValueColor"));
            valuesGrid.Children.Add(deltaLabel);

            layout.Children.Add(valuesGrid);
            return layout;
        }
    }
}
