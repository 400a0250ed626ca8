/*
 * Builds the view tree for a gauge template that compares two values. A vertical stack shows, from
 * top to bottom, a title, the current value, a short "versus" label and the reference value. Most
 * label properties come from template bindings to the templated parent, so changes to those
 * properties update the labels. A tap anywhere on the stack runs the parent's TitleTappedCommand.
 */
#pragma warning disable
using GalriRa.UI.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

namespace GalriRa.UI.Styles.Controls.ValueGauges
{
	public partial class ValueComparisonGaugeStylesDictionary : global::Microsoft.Maui.Controls.ResourceDictionary {

		private sealed partial class m
		{
			/// <summary>
			/// Each call creates new views and returns the root stack, so no view is shared between
			/// trees built by separate calls.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var root = new StackLayout
				{
					Margin = new Thickness(0d),
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(0d),
					Spacing = 0d
				};
				// The root gets its own name scope, so names inside the tree resolve apart from
				// the scope of the page that hosts it.
				NameScope.SetNameScope(root, new NameScope());

				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBinding("TitleTappedCommand"));
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, TemplateBinding("TitleTappedCommandParameter"));
				// The recognizer sits on the root rather than the title, so a tap on any of the
				// four labels fires the command with its bound parameter.
				root.GestureRecognizers.Add(tapGestureRecognizer);

				var titleLabel = new SizedLabel();
				titleLabel.SetBinding(Label.FontAttributesProperty, TemplateBinding("TitleFontAttributes"));
				titleLabel.SetBinding(Label.FontSizeProperty, TemplateBinding("TitleFontSize"));
				titleLabel.HorizontalOptions = LayoutOptions.Center;
				titleLabel.HorizontalTextAlignment = TextAlignment.Center;
				titleLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
				titleLabel.SetBinding(Label.TextProperty, TemplateBinding("TitleWithUnitAbbreviation"));
				titleLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
				titleLabel.VerticalOptions = LayoutOptions.Center;
				titleLabel.VerticalTextAlignment = TextAlignment.Center;
				titleLabel.SetValue(SizedLabel.WidestFontAttributesProperty, FontAttributes.Bold);
				// The title string is also bound to WidestLineProperty, paired with the bold value
				// set on the line above.
				titleLabel.SetBinding(SizedLabel.WidestLineProperty, TemplateBinding("TitleWithUnitAbbreviation"));
				root.Children.Add(titleLabel);

				var currentValueLabel = new SizedLabel();
				currentValueLabel.SetBinding(Label.FontSizeProperty, TemplateBinding("CurrentValueFontSize"));
				currentValueLabel.HorizontalOptions = LayoutOptions.Center;
				currentValueLabel.HorizontalTextAlignment = TextAlignment.Center;
				currentValueLabel.LineBreakMode = LineBreakMode.TailTruncation;
				currentValueLabel.SetBinding(Label.TextProperty, TemplateBinding("CurrentValue"));
				currentValueLabel.SetDynamicResource(Label.TextColorProperty, "app-onbackground-color");
				currentValueLabel.VerticalOptions = LayoutOptions.Center;
				currentValueLabel.VerticalTextAlignment = TextAlignment.Center;
				// Only the current-value label gets the WidestValues list; the reference label
				// below is a plain Label without it.
				currentValueLabel.SetBinding(SizedLabel.WidestLinesProperty, TemplateBinding("WidestValues"));
				root.Children.Add(currentValueLabel);

				var versusLabel = new Label();
				// The micro named size is read once here and not bound, so this label keeps that
				// size whatever the gauge's font-size properties are.
				versusLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, versusLabel.GetType());
				versusLabel.HorizontalOptions = LayoutOptions.Center;
				versusLabel.HorizontalTextAlignment = TextAlignment.Center;
				versusLabel.Margin = new Thickness(5d, 0d);
				// The text comes from the resource class rather than a binding, so it does not
				// change with the gauge's properties.
				versusLabel.Text = Resources.ValueComparisonGaugeStylesDictionary_VersusShorthand;
				versusLabel.VerticalOptions = LayoutOptions.Center;
				versusLabel.VerticalTextAlignment = TextAlignment.Center;
				root.Children.Add(versusLabel);

				var referenceValueLabel = new Label();
				// This reuses CurrentValueFontSize, so both values always share one font size.
				referenceValueLabel.SetBinding(Label.FontSizeProperty, TemplateBinding("CurrentValueFontSize"));
				referenceValueLabel.HorizontalOptions = LayoutOptions.Center;
				referenceValueLabel.HorizontalTextAlignment = TextAlignment.Center;
				referenceValueLabel.LineBreakMode = LineBreakMode.TailTruncation;
				referenceValueLabel.SetBinding(Label.TextProperty, TemplateBinding("ReferenceValue"));
				// A different color resource from the current value's sets the reference value
				// apart visually.
				referenceValueLabel.SetDynamicResource(Label.TextColorProperty, "datum-secondary-color");
				referenceValueLabel.VerticalOptions = LayoutOptions.Center;
				referenceValueLabel.VerticalTextAlignment = TextAlignment.Center;
				root.Children.Add(referenceValueLabel);

				return root;
			}

			/// <summary>
			/// Wraps the path in a TemplateBindingExtension and asks it for the binding with a null
			/// service provider.
			/// </summary>
			private static BindingBase TemplateBinding(string path)
			{
				var extension = new TemplateBindingExtension { Path = path };
				return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
			}
		}
	}
}
