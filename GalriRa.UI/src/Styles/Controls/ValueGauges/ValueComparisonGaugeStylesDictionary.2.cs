/*
 * Builds, in code, the visual tree for a titled value row: a vertical stack with a title label
 * above a centered grid holding the current value label. Every shown property except the title
 * color and the fixed layout settings is a template binding, resolved against the control this
 * template is applied to.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
{
	private sealed partial class TitledValueRowTemplate
	{
		internal object LoadDataTemplate()
		{
			var root = new StackLayout
			{
				Margin = new Thickness(0d),
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0d),
				Spacing = 0d,
			};

			// The tap recognizer is added to the root stack, so a tap anywhere in the row,
			// including the value, runs the bound command with the bound parameter.
			var titleTapGesture = new TapGestureRecognizer();
			titleTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBound("TitleTappedCommand"));
			titleTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, TemplateBound("TitleTappedCommandParameter"));
			root.GestureRecognizers.Add(titleTapGesture);

			var titleLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.MiddleTruncation,
				VerticalOptions = LayoutOptions.Center,
			};
			titleLabel.SetBinding(Label.FontAttributesProperty, TemplateBound("TitleFontAttributes"));
			titleLabel.SetBinding(Label.FontSizeProperty, TemplateBound("TitleFontSize"));
			titleLabel.SetBinding(Label.TextProperty, TemplateBound("TitleWithUnitAbbreviation"));
			// A dynamic resource follows later replacements of the app-onbackground-color entry,
			// unlike a fixed color.
			titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
			root.Children.Add(titleLabel);

			var valueGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Center,
			};

			// The fixed 100-unit width and tail truncation stop long values from widening the
			// centered grid.
			var currentValueLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 100d,
			};
			currentValueLabel.SetValue(Grid.ColumnProperty, 0);
			currentValueLabel.SetBinding(Label.FontSizeProperty, TemplateBound("CurrentValueFontSize"));
			currentValueLabel.SetBinding(Label.TextProperty, TemplateBound("CurrentValue"));
			currentValueLabel.SetBinding(Label.TextColorProperty, TemplateBound("CurrentValueColor"));
			valueGrid.Children.Add(currentValueLabel);

			root.Children.Add(valueGrid);
			return root;
		}

		/// <summary>
		/// Builds a template binding extension for the path and takes its binding directly, with no
		/// service provider passed.
		/// </summary>
		private static BindingBase TemplateBound(string path)
		{
			var extension = new TemplateBindingExtension { Path = path };
			return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
		}
	}
}
