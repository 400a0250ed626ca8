/*
 * Builds the visual tree for a value comparison gauge: a vertical stack holding a title line, the
 * current value and a delta, with a tap recognizer on the whole stack. Every dynamic value is
 * bound through FromTemplatedParent, so each piece reads a property of the control whose template
 * contains it instead of the BindingContext.
 */
namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
	private sealed partial class p
	{
		/// <summary>
		/// Each call creates new instances of every element and returns the stack as object, so no
		/// view is shared between the gauges that use this template.
		/// </summary>
		internal object LoadDataTemplate()
		{
			global::Microsoft.Maui.Controls.TapGestureRecognizer tapGestureRecognizer = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
			// Both the command and its parameter come from the templated parent, so a tap anywhere
			// on the stack runs that parent's TitleTappedCommand with its matching parameter.
			tapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandProperty, FromTemplatedParent("TitleTappedCommand"));
			tapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, FromTemplatedParent("TitleTappedCommandParameter"));

			// Title label whose Text and WidestLine are both bound to TitleWithUnitAbbreviation,
			// so they always hold the same string.
			global::GalriRa.UI.Controls.SizedLabel sizedLabel = new global::GalriRa.UI.Controls.SizedLabel();
			sizedLabel.SetBinding(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, FromTemplatedParent("TitleFontAttributes"));
			sizedLabel.SetBinding(global::Microsoft.Maui.Controls.Label.FontSizeProperty, FromTemplatedParent("TitleFontSize"));
			sizedLabel.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			sizedLabel.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
			sizedLabel.LineBreakMode = global::Microsoft.Maui.LineBreakMode.MiddleTruncation;
			sizedLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, FromTemplatedParent("TitleWithUnitAbbreviation"));
			// A dynamic resource re-reads the color whenever the "app-onbackground-color" entry
			// changes, which a plain SetValue would not do.
			sizedLabel.SetDynamicResource(global::Microsoft.Maui.Controls.Label.TextColorProperty, "app-onbackground-color");
			sizedLabel.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			sizedLabel.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
			// WidestFontAttributes is fixed at Bold, while the displayed FontAttributes can change
			// through its binding.
			sizedLabel.SetValue(global::GalriRa.UI.Controls.SizedLabel.WidestFontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
			sizedLabel.SetBinding(global::GalriRa.UI.Controls.SizedLabel.WidestLineProperty, FromTemplatedParent("TitleWithUnitAbbreviation"));

			// Current value label; it has no margin, uses tail truncation and binds WidestLines to
			// WidestValues.
			global::GalriRa.UI.Controls.SizedLabel sizedLabel2 = new global::GalriRa.UI.Controls.SizedLabel();
			sizedLabel2.SetBinding(global::Microsoft.Maui.Controls.Label.FontSizeProperty, FromTemplatedParent("CurrentValueFontSize"));
			sizedLabel2.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			sizedLabel2.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
			sizedLabel2.LineBreakMode = global::Microsoft.Maui.LineBreakMode.TailTruncation;
			sizedLabel2.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, FromTemplatedParent("CurrentValue"));
			sizedLabel2.SetDynamicResource(global::Microsoft.Maui.Controls.Label.TextColorProperty, "app-onbackground-color");
			sizedLabel2.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			sizedLabel2.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
			sizedLabel2.SetBinding(global::GalriRa.UI.Controls.SizedLabel.WidestLinesProperty, FromTemplatedParent("WidestValues"));

			// Delta label, set up like the value label but with its own text, color resource and
			// WidestDeltas list.
			global::GalriRa.UI.Controls.SizedLabel sizedLabel3 = new global::GalriRa.UI.Controls.SizedLabel();
			sizedLabel3.SetBinding(global::Microsoft.Maui.Controls.Label.FontSizeProperty, FromTemplatedParent("CurrentValueFontSize"));
			sizedLabel3.HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			sizedLabel3.HorizontalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
			sizedLabel3.LineBreakMode = global::Microsoft.Maui.LineBreakMode.TailTruncation;
			// Thickness(5.0, 0.0) gives 5 units of margin on the left and right and none on the
			// top or bottom.
			sizedLabel3.Margin = new global::Microsoft.Maui.Thickness(5.0, 0.0);
			sizedLabel3.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, FromTemplatedParent("Delta"));
			sizedLabel3.SetDynamicResource(global::Microsoft.Maui.Controls.Label.TextColorProperty, "datum-secondary-color");
			sizedLabel3.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
			sizedLabel3.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
			sizedLabel3.SetBinding(global::GalriRa.UI.Controls.SizedLabel.WidestLinesProperty, FromTemplatedParent("WidestDeltas"));

			// Zero margin, padding and spacing place the three labels directly against each other.
			global::Microsoft.Maui.Controls.StackLayout stackLayout = new global::Microsoft.Maui.Controls.StackLayout
			{
				Margin = new global::Microsoft.Maui.Thickness(0.0),
				Orientation = global::Microsoft.Maui.Controls.StackOrientation.Vertical,
				Padding = new global::Microsoft.Maui.Thickness(0.0),
				Spacing = 0.0
			};
			stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
			// The order of insertion sets the vertical order from top to bottom: title, then
			// value, then delta.
			stackLayout.Children.Add(sizedLabel);
			stackLayout.Children.Add(sizedLabel2);
			stackLayout.Children.Add(sizedLabel3);
			return stackLayout;
		}

		/// <summary>
		/// Wraps a path in a Binding whose source is RelativeBindingSource.TemplatedParent, for
		/// example "Delta" reads the Delta property of the templated control.
		/// </summary>
		private static global::Microsoft.Maui.Controls.BindingBase FromTemplatedParent(string path)
		{
			return new global::Microsoft.Maui.Controls.Binding(path, source: global::Microsoft.Maui.Controls.RelativeBindingSource.TemplatedParent);
		}
	}
}
