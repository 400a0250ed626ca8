/*
 * Builds, in code, the visual tree for a gauge title: a vertical stack with zero margin, padding
 * and spacing that holds three centered SizedLabel instances for the title, the current value and
 * the delta. Every bound value (text, font sizes, colors, tap command) is a template binding, so
 * it resolves against the control the template is applied to, and shows nothing until that parent
 * exposes those properties. The title's color follows the "app-onbackground-color" dynamic
 * resource instead.
 */
using GalriRa.UI.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
{
	private sealed partial class TitleTemplate
	{
		/// <summary>
		/// Creates a new stack and new labels on each call, so no views are shared between template
		/// instances.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var stackLayout = new StackLayout();
			var tapGestureRecognizer = new TapGestureRecognizer();
			var titleLabel = new SizedLabel();
			var currentValueLabel = new SizedLabel();
			var deltaLabel = new SizedLabel();

			stackLayout.SetValue(View.MarginProperty, new Thickness(0));
			stackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
			stackLayout.SetValue(Layout.PaddingProperty, new Thickness(0));
			stackLayout.SetValue(StackBase.SpacingProperty, (double)0);
			// The recognizer sits on the stack, not on a label, so a tap anywhere over the three
			// labels runs the parent's TitleTappedCommand with TitleTappedCommandParameter.
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, FromTemplate("TitleTappedCommand"));
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, FromTemplate("TitleTappedCommandParameter"));
			stackLayout.GestureRecognizers.Add(tapGestureRecognizer);

			titleLabel.SetBinding(Label.FontAttributesProperty, FromTemplate("TitleFontAttributes"));
			titleLabel.SetBinding(Label.FontSizeProperty, FromTemplate("TitleFontSize"));
			titleLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
			titleLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
			titleLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.MiddleTruncation);
			titleLabel.SetBinding(Label.TextProperty, FromTemplate("TitleWithUnitAbbreviation"));
			titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
			titleLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
			titleLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
			// WidestLine gets the same text as Text, paired with bold as WidestFontAttributes,
			// whatever FontAttributes the parent supplies.
			titleLabel.SetValue(SizedLabel.WidestFontAttributesProperty, FontAttributes.Bold);
			titleLabel.SetBinding(SizedLabel.WidestLineProperty, FromTemplate("TitleWithUnitAbbreviation"));
			stackLayout.Children.Add(titleLabel);

			currentValueLabel.SetBinding(Label.FontSizeProperty, FromTemplate("CurrentValueFontSize"));
			currentValueLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
			currentValueLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
			currentValueLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
			currentValueLabel.SetBinding(Label.TextProperty, FromTemplate("CurrentValue"));
			currentValueLabel.SetBinding(Label.TextColorProperty, FromTemplate("CurrentValueColor"));
			currentValueLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
			currentValueLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
			// Unlike the title, this label takes a set of lines via WidestLines from the parent
			// rather than reusing its own text.
			currentValueLabel.SetBinding(SizedLabel.WidestLinesProperty, FromTemplate("WidestValues"));
			stackLayout.Children.Add(currentValueLabel);

			// The delta reuses CurrentValueFontSize so both numbers share one size, but takes
			// ReferenceValueColor and is the only label with a 5-unit horizontal margin.
			deltaLabel.SetBinding(Label.FontSizeProperty, FromTemplate("CurrentValueFontSize"));
			deltaLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
			deltaLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
			deltaLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
			deltaLabel.SetValue(View.MarginProperty, new Thickness(5, 0));
			deltaLabel.SetBinding(Label.TextProperty, FromTemplate("Delta"));
			deltaLabel.SetBinding(Label.TextColorProperty, FromTemplate("ReferenceValueColor"));
			deltaLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
			deltaLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
			deltaLabel.SetBinding(SizedLabel.WidestLinesProperty, FromTemplate("WidestDeltas"));
			stackLayout.Children.Add(deltaLabel);

			return stackLayout;
		}

		/// <summary>
		/// ProvideValue is called with a null service provider; the path is only looked up once the
		/// binding is applied within a templated parent.
		/// </summary>
		private static BindingBase FromTemplate(string path)
		{
			var extension = new TemplateBindingExtension { Path = path };
			return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null!);
		}
	}
}
