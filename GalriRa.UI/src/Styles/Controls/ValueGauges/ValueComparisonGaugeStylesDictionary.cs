/*
 * Builds, in code, a visual tree for a value-comparison gauge: a vertical FlexLayout holding a
 * title label above a two-column grid that shows the current value and its delta side by side.
 * Every displayed value, font setting and the tap command is bound to a property of the templated
 * parent, so the control that uses this template drives all content. Text colors come from dynamic
 * resources, so they follow theme changes at runtime.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Layouts;

namespace GalriRa.UI.Styles.Controls.ValueGauges
{
    public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
    {
        private sealed partial class f
        {
            /// <summary>
            /// Each call creates a new, independent tree and returns it as object; nothing is
            /// shared or cached between calls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new FlexLayout();
                // Gives the tree its own name scope, so names registered inside it stay separate
                // from those of the hosting page.
                NameScope.SetNameScope(root, new NameScope());
                root.SetValue(FlexLayout.DirectionProperty, FlexDirection.Column);

                // The recognizer is attached to the root, not the title label, so a tap anywhere
                // in the gauge runs TitleTappedCommand with TitleTappedCommandParameter.
                var titleTap = new TapGestureRecognizer();
                titleTap.SetBinding(TapGestureRecognizer.CommandProperty, FromTemplatedParent("TitleTappedCommand"));
                titleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, FromTemplatedParent("TitleTappedCommandParameter"));
                root.GestureRecognizers.Add(titleTap);

                var titleLabel = new Label();
                // Grow 0.6 against the grid's 0.4 splits spare vertical space 60/40. For example,
                // 50 spare units give 30 to the title and 20 to the grid.
                FlexLayout.SetGrow(titleLabel, 0.6f);
                titleLabel.SetBinding(Label.FontAttributesProperty, FromTemplatedParent("TitleFontAttributes"));
                titleLabel.SetBinding(Label.FontSizeProperty, FromTemplatedParent("TitleFontSize"));
                titleLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
                // Middle truncation keeps both ends of a long title visible, so the end of the
                // text, such as a unit abbreviation, still shows.
                titleLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.MiddleTruncation);
                titleLabel.SetBinding(Label.TextProperty, FromTemplatedParent("TitleWithUnitAbbreviation"));
                titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
                titleLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                root.Children.Add(titleLabel);

                var valuesGrid = new Grid();
                valuesGrid.SetValue(Grid.ColumnSpacingProperty, 6d);
                FlexLayout.SetGrow(valuesGrid, 0.4f);
                valuesGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                // Two equal star columns with right-aligned current value and left-aligned delta
                // place both numbers against the 6-unit gap at the grid's center.
                valuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                valuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var currentValueLabel = new Label();
                Grid.SetColumn(currentValueLabel, 0);
                currentValueLabel.SetBinding(Label.FontSizeProperty, FromTemplatedParent("CurrentValueFontSize"));
                currentValueLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                currentValueLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
                currentValueLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                currentValueLabel.SetBinding(Label.TextProperty, FromTemplatedParent("CurrentValue"));
                currentValueLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
                currentValueLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                currentValueLabel.SetValue(VisualElement.WidthRequestProperty, 100d);
                valuesGrid.Children.Add(currentValueLabel);

                var deltaLabel = new Label();
                Grid.SetColumn(deltaLabel, 1);
                // The delta reuses CurrentValueFontSize so both numbers render at the same size.
                deltaLabel.SetBinding(Label.FontSizeProperty, FromTemplatedParent("CurrentValueFontSize"));
                deltaLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
                deltaLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                deltaLabel.SetBinding(Label.TextProperty, FromTemplatedParent("Delta"));
                deltaLabel.SetDynamicResource(Label.TextColorProperty, "datum-secondary-color");
                deltaLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                deltaLabel.SetValue(VisualElement.WidthRequestProperty, 100d);
                valuesGrid.Children.Add(deltaLabel);

                root.Children.Add(valuesGrid);
                return root;
            }

            /// <summary>
            /// All bindings resolve against the control the template is applied to, never the
            /// BindingContext.
            /// </summary>
            private static BindingBase FromTemplatedParent(string path)
            {
                return new Binding(path, source: RelativeBindingSource.TemplatedParent);
            }
        }
    }
}
