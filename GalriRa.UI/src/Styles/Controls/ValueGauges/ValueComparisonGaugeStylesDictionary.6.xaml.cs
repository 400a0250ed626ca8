/*
 * Builds, in code, the visual content of a templated comparison gauge: a vertical stack holding a
 * title, the current value, a "versus" marker and the reference value. Every dynamic value is
 * bound through FromTemplate to the control the template is applied to, so the content only gets
 * data when used inside a control template. A single tap recognizer on the stack forwards taps to
 * the parent's TitleTappedCommand.
 */
using GalriRa.UI.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
{
    /// <summary>
    /// The path is a plain string resolved at runtime, so a mistyped or renamed parent property
    /// fails silently rather than at compile time.
    /// </summary>
    private static Binding FromTemplate(string path) =>
        new Binding(path, source: RelativeBindingSource.TemplatedParent);

    /// <summary>
    /// Creates new instances on every call, so each templated control gets its own tree and gesture
    /// recognizer.
    /// </summary>
    private static object CreateValueComparisonGaugeContent()
    {
        // Zero margin, padding and spacing keep the labels packed tightly, so only the versus
        // label's own margin adds gaps.
        var layout = new StackLayout
        {
            Margin = new Thickness(0),
            Orientation = StackOrientation.Vertical,
            Padding = new Thickness(0),
            Spacing = 0d
        };

        // The recognizer is attached to the whole layout, not the title label, so a tap on any of
        // the four labels raises the command.
        var titleTap = new TapGestureRecognizer();
        titleTap.SetBinding(TapGestureRecognizer.CommandProperty, FromTemplate("TitleTappedCommand"));
        titleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, FromTemplate("TitleTappedCommandParameter"));
        layout.GestureRecognizers.Add(titleTap);

        // The same TitleWithUnitAbbreviation text feeds both Text and WidestLine, with bold given
        // as the widest font attributes. The color is a dynamic resource, so it follows theme
        // changes at runtime.
        var titleLabel = new SizedLabel();
        titleLabel.SetBinding(Label.FontAttributesProperty, FromTemplate("TitleFontAttributes"));
        titleLabel.SetBinding(Label.FontSizeProperty, FromTemplate("TitleFontSize"));
        titleLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
        titleLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
        titleLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
        titleLabel.SetBinding(Label.TextProperty, FromTemplate("TitleWithUnitAbbreviation"));
        titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
        titleLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        titleLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
        titleLabel.SetValue(SizedLabel.WidestFontAttributesProperty, FontAttributes.Bold);
        titleLabel.SetBinding(SizedLabel.WidestLineProperty, FromTemplate("TitleWithUnitAbbreviation"));
        layout.Children.Add(titleLabel);

        // Unlike the title, WidestLines is bound to the parent's WidestValues collection rather
        // than to its own text.
        var currentValueLabel = new SizedLabel();
        currentValueLabel.SetBinding(Label.FontSizeProperty, FromTemplate("CurrentValueFontSize"));
        currentValueLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
        currentValueLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
        currentValueLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.MiddleTruncation);
        currentValueLabel.SetBinding(Label.TextProperty, FromTemplate("CurrentValue"));
        currentValueLabel.SetBinding(Label.TextColorProperty, FromTemplate("CurrentValueColor"));
        currentValueLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        currentValueLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
        currentValueLabel.SetBinding(SizedLabel.WidestLinesProperty, FromTemplate("WidestValues"));
        layout.Children.Add(currentValueLabel);

        // The Micro size is read once at creation and is not bound, so it stays fixed regardless
        // of the parent's font sizes.
        var versusLabel = new Label();
        versusLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
        versusLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
        versusLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
        versusLabel.SetValue(View.MarginProperty, new Thickness(5, 0));
        versusLabel.SetValue(Label.TextProperty, Resources.ValueComparisonGaugeStylesDictionary_VersusShorthand);
        versusLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        versusLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
        layout.Children.Add(versusLabel);

        // A plain Label that shares CurrentValueFontSize, so both values render at the same size.
        var referenceValueLabel = new Label();
        referenceValueLabel.SetBinding(Label.FontSizeProperty, FromTemplate("CurrentValueFontSize"));
        referenceValueLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
        referenceValueLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
        referenceValueLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.MiddleTruncation);
        referenceValueLabel.SetBinding(Label.TextProperty, FromTemplate("ReferenceValue"));
        referenceValueLabel.SetBinding(Label.TextColorProperty, FromTemplate("ReferenceValueColor"));
        referenceValueLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        referenceValueLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
        layout.Children.Add(referenceValueLabel);

        return layout;
    }
}
