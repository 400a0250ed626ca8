/*
 * Builds, in code, the visual tree for a data template in the value comparison gauge styles: a
 * title label stacked over a current value label. Nearly every visible property comes from
 * template bindings to the templated gauge, all made by one helper. LoadDataTemplate creates a new
 * gesture, two new labels and a new stack on every call, so no template instance shares views with
 * another. The title's text color comes from a dynamic resource instead.
 */
using GalriRa.UI.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
{
    /// <summary>
    /// Holds no fields. An instance exists only to call LoadDataTemplate.
    /// </summary>
    private sealed class TitleValueTemplate
    {
        /// <summary>
        /// Builds the content of a DataTemplate: a vertical StackLayout holding a tappable title label above the current value label.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The StackLayout includes a TapGestureRecognizer bound to TitleTappedCommand and TitleTappedCommandParameter.
        /// All bindings are template bindings to the templated gauge.
        /// </para>
        /// </remarks>
        /// <returns>
        /// A vertical StackLayout with zero margin, padding and spacing, containing a title Label and a value Label.
        /// </returns>
        internal object LoadDataTemplate()
        {
            // The gesture goes on the whole stack, not on the title label, so tapping the value
            // label also runs the title command.
            var titleTapGesture = new TapGestureRecognizer();
            titleTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBindingTo("TitleTappedCommand"));
            titleTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, TemplateBindingTo("TitleTappedCommandParameter"));

            var titleLabel = new SizedLabel()
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.MiddleTruncation,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.FontAttributesProperty, TemplateBindingTo("TitleFontAttributes"));
            titleLabel.SetBinding(Label.FontSizeProperty, TemplateBindingTo("TitleFontSize"));
            titleLabel.SetBinding(Label.TextProperty, TemplateBindingTo("TitleWithUnitAbbreviation"));
            // As a dynamic resource, the color follows the resource if it is replaced at runtime.
            titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
            titleLabel.SetValue(SizedLabel.WidestFontAttributesProperty, FontAttributes.Bold);
            // Text and WidestLine share one path, so both always receive the same string.
            titleLabel.SetBinding(SizedLabel.WidestLineProperty, TemplateBindingTo("TitleWithUnitAbbreviation"));

            // Unlike the title, this label truncates at the tail, and its font attributes stay at
            // their default.
            var valueLabel = new SizedLabel()
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            valueLabel.SetBinding(Label.FontSizeProperty, TemplateBindingTo("CurrentValueFontSize"));
            valueLabel.SetBinding(Label.TextProperty, TemplateBindingTo("CurrentValue"));
            valueLabel.SetBinding(Label.TextColorProperty, TemplateBindingTo("CurrentValueColor"));
            // Bound to the plural WidestLines, while the title uses the single WidestLine.
            valueLabel.SetBinding(SizedLabel.WidestLinesProperty, TemplateBindingTo("WidestValues"));

            return new StackLayout
            {
                GestureRecognizers =
                {
                    titleTapGesture
                },
                Margin = new Thickness(0.0),
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0.0),
                Spacing = 0.0,
                Children =
                {
                    titleLabel,
                    valueLabel
                }
            };
        }

        /// <summary>
        /// The cast selects the typed ProvideValue, called with a null service provider. Every call
        /// builds a separate binding, so no binding object is shared between properties.
        /// </summary>
        private static BindingBase TemplateBindingTo(string path) =>
            ((IMarkupExtension<BindingBase>)new TemplateBindingExtension { Path = path }).ProvideValue(null);
    }
}
