/*
 * Builds in code the visual tree of a gauge template that compares a current value with a
 * reference value. A column FlexLayout stacks a title label above a three-column grid holding the
 * current value, a versus marker and the reference value. Text, font and command properties are
 * template bindings to the templated control. Text colors use dynamic resources, so a resource
 * change recolors the labels.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;

namespace GalriRa.UI.Styles.Controls.ValueGauges;

public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary
{
	private sealed partial class ValueComparisonTemplate
	{
		internal object LoadDataTemplate()
		{
			var __w1 = new FlexLayout();
			__w1.Direction = FlexDirection.Column;
			var TitleTapRecognizer = new TapGestureRecognizer();
			// The recognizer is attached to the outer layout, so a tap on either row, not just the
			// title, runs TitleTappedCommand with its parameter.
			TitleTapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBound("TitleTappedCommand"));
			TitleTapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, TemplateBound("TitleTappedCommandParameter"));
			__w1.GestureRecognizers.Add(TitleTapRecognizer);

			var __w9 = new Label
			{
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.MiddleTruncation,
				VerticalOptions = LayoutOptions.Center,
			};
			// Grow factors 0.6 and 0.4 share the spare column height roughly 60 to 40 between the
			// title and the value row.
			FlexLayout.SetGrow(__w9, 0.6f);
			__w9.SetBinding(Label.FontAttributesProperty, TemplateBound("TitleFontAttributes"));
			__w9.SetBinding(Label.FontSizeProperty, TemplateBound("TitleFontSize"));
			__w9.SetBinding(Label.TextProperty, TemplateBound("TitleWithUnitAbbreviation"));
			__w9.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
			__w1.Children.Add(__w9);

			// Two star columns around an auto column keep the versus marker centered, with equal
			// space on each side.
			var __w10 = new Grid
			{
				ColumnSpacing = 6d,
				HorizontalOptions = LayoutOptions.Center,
				ColumnDefinitions =
				{
					new ColumnDefinition {
						Width = GridLength.Star
					},
					new ColumnDefinition {
						Width = GridLength.Auto
					},
					new ColumnDefinition {
						Width = GridLength.Star
					},
				},
			};
			FlexLayout.SetGrow(__w10, 0.4f);

			var __w35 = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 100d,
			};
			Grid.SetColumn(__w35, 0);
			__w35.SetBinding(Label.FontSizeProperty, TemplateBound("CurrentValueFontSize"));
			__w35.SetBinding(Label.TextProperty, TemplateBound("CurrentValue"));
			__w35.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
			__w10.Children.Add(__w35);

			var __w124 = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center,
				Text = Resources.ValueComparisonGaugeStylesDictionary_VersusShorthand,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetColumn(__w124, 1);
			__w10.Children.Add(__w124);

			var __w164 = new Label
			{
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 100d,
			};
			Grid.SetColumn(__w164, 2);
			// The reference value reuses CurrentValueFontSize, so both sides of the comparison
			// render at the same size.
			__w164.SetBinding(Label.FontSizeProperty, TemplateBound("CurrentValueFontSize"));
			__w164.SetBinding(Label.TextProperty, TemplateBound("ReferenceValue"));
			// A separate color resource sets the reference value apart from the current value.
			__w164.SetDynamicResource(Label.TextColorProperty, "datum-secondary-color");
			__w10.Children.Add(__w164);

			__w1.Children.Add(__w10);
			return __w1;
		}

		/// <summary>
		/// Produces the same template binding that the TemplateBinding markup extension yields in
		/// XAML for the given path.
		/// </summary>
		private static BindingBase TemplateBound(string path)
		{
			return ((IMarkupExtension<BindingBase>)new TemplateBindingExtension() { Path = path }).ProvideValue(null);
		}
	}
}
