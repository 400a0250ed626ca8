/*
 * Builds in code a resource dictionary of control templates for ValueComparisonGauge, in
 * horizontal and vertical, plain and colorable forms. It also builds styles whose triggers swap
 * the template based on ShowDelta and ShowComparison, plus an unkeyed default style based on the
 * horizontal style.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using GalriRa.UI.Controls.Gauges;

namespace GalriRa.UI.Styles.Controls.ValueGauges {
    public partial class ValueComparisonGaugeStylesDictionary : ResourceDictionary {
        public ValueComparisonGaugeStylesDictionary() {
            InitializeComponent();
        }

        /// <summary>
        /// Templates must be added before the styles, because each style reads them with this[key]
        /// as it is built.
        /// </summary>
        private void InitializeComponent() {
            MergedDictionaries.Add(new Converters.ConvertersDictionary());

            Add("HorizontalDeltaValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var outsideBackground = new Grid() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                };

                var outsideRow = new Grid();
                outsideRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#0F49A3"),
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });

                    var currentValueText = new Label();
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                    outsideRowLeftCell.Children.Add(backgroundText);
                    outsideRowLeftCell.Children.Add(currentValueText);

                    currentValueText.SetBinding(Label.TextColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideBrush) + "." + nameof(SolidColorBrush.Color) });

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var outsideTextDelta = new Label();
                outsideTextDelta.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideDeltaText) });
                outsideRow.Add(outsideTextDelta, 1);
                outsideTextDelta.SetBinding(Label.TextColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideBrush) + "." + nameof(SolidColorBrush.Color) });

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);


                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideBrush),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundRow.Add(insideBackgroundText);

                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideText = new Label();
                insideText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideBackgroundRow.Add(insideText);

                insideBackground.Content = insideBackgroundRow;
                gauge.Add(insideBackground);

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideBrush),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                var insideForegroundText = new Label();
                insideForegroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundRow.Add(insideForegroundText);

                insideForeground.Content = insideForegroundRow;

                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("HorizontalAbsoluteValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                var outsideBackground = new Grid() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                };

                var outsideRow = new Grid();
                outsideRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#0F49A3"),
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });

                    var currentValueText = new Label();
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                    outsideRowLeftCell.Children.Add(backgroundText);
                    outsideRowLeftCell.Children.Add(currentValueText);

                    currentValueText.SetBinding(Label.TextColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideBrush) + "." + nameof(SolidColorBrush.Color) });

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideBackground.Children.Add(outsideRow);

                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideBrush),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideBackgroundRow.Add(insideBackgroundText);

                insideBackground.Content = insideBackgroundRow;

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideBrush),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundBackgroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                insideForeground.Content = insideForegroundRow;


                gauge.Add(outsideBackground);
                gauge.Add(insideBackground);
                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("HorizontalColorableDeltaValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var outsideBackground = new Grid();
                outsideBackground.SetBinding(Grid.BackgroundColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideColor) });

                var outsideRow = new Grid();
                outsideRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                {
                    outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                    var outsideRowLeftCell = new Grid();

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#FFFFFF"),
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });

                    var currentValueText = new Label();
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                    outsideRowLeftCell.Children.Add(backgroundText);
                    outsideRowLeftCell.Children.Add(currentValueText);

                    currentValueText.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });

                    outsideRow.Add(outsideRowLeftCell);
                }

                {
                    outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                    var outsideTextDelta = new Label();
                    outsideTextDelta.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideDeltaText) });
                    outsideRow.Add(outsideTextDelta, 1);
                    outsideTextDelta.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });
                }

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);


                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideColor),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundRow.Add(insideBackgroundText);

                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideText = new Label();
                insideText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideText.SetBinding(Label.TextColorProperty, new Binding {
                    Path = nameof(ValueComparisonGauge.ForegroundColor),
                    Source = RelativeBindingSource.TemplatedParent
                });
                insideBackgroundRow.Add(insideText);

                insideBackground.Content = insideBackgroundRow;
                gauge.Add(insideBackground);

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideColor),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                var insideForegroundText = new Label();
                insideForegroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundText.SetBinding(Label.TextColorProperty, new Binding {
                    Path = nameof(ValueComparisonGauge.ForegroundColor),
                    Source = RelativeBindingSource.TemplatedParent
                });
                insideForegroundRow.Add(insideForegroundText);

                insideForeground.Content = insideForegroundRow;

                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("HorizontalColorableAbsoluteValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                var outsideBackground = new Grid();
                outsideBackground.SetBinding(Grid.BackgroundColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideColor) });

                var outsideRow = new Grid();
                outsideRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#FFFFFF"),
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });

                    var currentValueText = new Label();
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                    currentValueText.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });

                    outsideRowLeftCell.Children.Add(backgroundText);
                    outsideRowLeftCell.Children.Add(currentValueText);

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideBackground.Children.Add(outsideRow);

                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideColor),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideBackgroundRow.Add(insideBackgroundText);

                insideBackground.Content = insideBackgroundRow;

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideColor),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundBackgroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                insideForeground.Content = insideForegroundRow;


                gauge.Add(outsideBackground);
                gauge.Add(insideBackground);
                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("HorizontalColorableNoComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                var outsideBackground = new Grid();
                outsideBackground.SetBinding(Grid.BackgroundColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideColor) });

                var outsideRow = new Grid();
                outsideRow.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#FFFFFF"),
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });

                    var currentValueText = new Label();
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                    currentValueText.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });

                    outsideRowLeftCell.Children.Add(backgroundText);
                    outsideRowLeftCell.Children.Add(currentValueText);

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideBackground.Children.Add(outsideRow);

                row.Add(outsideBackground);

                return row;
            }));


            // VERTICAL //


            Add("VerticalAbsoluteValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var outsideBackground = new Grid() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                };

                var outsideRow = new Grid();
                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideBackground.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#0F49A3"),
                        Rotation = -90,
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });

                    var currentValueText = new Label {
                        Rotation = -90,
                    };
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                    outsideRowLeftCell.Children.Add(backgroundText);
                    outsideRowLeftCell.Children.Add(currentValueText);

                    currentValueText.SetBinding(Label.TextColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideBrush) + "." + nameof(SolidColorBrush.Color) });

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);

                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideBrush),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                    Rotation = -90,
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundRow.Add(insideBackgroundText);

                var insideText = new Label {
                    Rotation = -90,
                };
                insideText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideBackgroundRow.Add(insideText);

                insideBackground.Content = insideBackgroundRow;
                gauge.Add(insideBackground);

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideBrush),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                    Rotation = -90,
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                var insideForegroundText = new Label() {
                    Rotation = -90,
                };
                insideForegroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundRow.Add(insideForegroundText);

                insideForeground.Content = insideForegroundRow;

                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("VerticalDeltaValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var outsideBackground = new Grid() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                };

                var outsideRow = new Grid();
                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideBackground.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#0F49A3"),
                        Rotation = -90,
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    outsideRowLeftCell.Children.Add(backgroundText);

                    var currentValueText = new Label {
                        Rotation = -90,
                    };
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                    outsideRowLeftCell.Children.Add(currentValueText);

                    currentValueText.SetBinding(Label.TextColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideBrush) + "." + nameof(SolidColorBrush.Color) });

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var outsideTextDelta = new Label() {
                    Rotation = -90,
                };
                outsideTextDelta.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideDeltaText) });
                outsideRow.Add(outsideTextDelta, 1);
                outsideTextDelta.SetBinding(Label.TextColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideBrush) + "." + nameof(SolidColorBrush.Color) });

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);


                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideBrush),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                    Rotation = -90,
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundRow.Add(insideBackgroundText);

                var insideText = new Label {
                    Rotation = -90,
                };
                insideText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideBackgroundRow.Add(insideText);

                insideBackground.Content = insideBackgroundRow;
                gauge.Add(insideBackground);

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideBrush),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#0F49A3"),
                    Rotation = -90,
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                var insideForegroundText = new Label() {
                    Rotation = -90,
                };
                insideForegroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundRow.Add(insideForegroundText);

                insideForeground.Content = insideForegroundRow;

                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("VerticalColorableAbsoluteValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var outsideBackground = new Grid();
                outsideBackground.SetBinding(Grid.BackgroundColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideColor) });

                var outsideRow = new Grid();
                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideBackground.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#FFFFFF"),
                        Rotation = -90,
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    outsideRowLeftCell.Children.Add(backgroundText);

                    var currentValueText = new Label {
                        Rotation = -90,
                    };
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                    currentValueText.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });

                    outsideRowLeftCell.Children.Add(currentValueText);

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);


                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideColor),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                    Rotation = -90,
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundRow.Add(insideBackgroundText);
                insideBackgroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                insideBackground.Content = insideBackgroundRow;
                gauge.Add(insideBackground);

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideColor),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                    Rotation = -90,
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundBackgroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                insideForeground.Content = insideForegroundRow;

                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("VerticalColorableDeltaValueComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var outsideBackground = new Grid();
                outsideBackground.SetBinding(Grid.BackgroundColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideColor) });

                var outsideRow = new Grid();
                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideBackground.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#FFFFFF"),
                        Rotation = -90,
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    outsideRowLeftCell.Children.Add(backgroundText);

                    var currentValueText = new Label {
                        Rotation = -90,
                    };
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                    currentValueText.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });

                    outsideRowLeftCell.Children.Add(currentValueText);

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var outsideTextDelta = new Label {
                    Rotation = -90,
                };
                outsideTextDelta.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideDeltaText) });
                outsideRow.Add(outsideTextDelta, 1);
                outsideTextDelta.SetBinding(Label.TextColorProperty, new Binding {
                    Path = nameof(ValueComparisonGauge.ForegroundColor),
                    Source = RelativeBindingSource.TemplatedParent
                });

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);


                var insideBackground = new Border() {
                    BackgroundColor = Color.FromArgb("#233E6F"),
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 },
                    Margin = new Thickness(2, 8)
                };
                insideBackground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.RightInsideColor),
                });

                var insideBackgroundRow = new Grid();
                insideBackgroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var insideBackgroundText = new Label {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                    Rotation = -90,
                };
                insideBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideBackgroundRow.Add(insideBackgroundText);

                var insideText = new Label {
                    Rotation = -90,
                };
                insideText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });

                insideText.SetBinding(Label.TextColorProperty, new Binding {
                    Path = nameof(ValueComparisonGauge.ForegroundColor),
                    Source = RelativeBindingSource.TemplatedParent
                });
                insideBackgroundRow.Add(insideText);

                insideBackground.Content = insideBackgroundRow;
                gauge.Add(insideBackground);

                var insideForeground = new Border() {
                    StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 4 }, StrokeLineCap = PenLineCap.Square,
                    Margin = new Thickness(2, 8)
                };
                insideForeground.SetBinding(Border.StrokeProperty, new TemplateBinding {
                    Path = nameof(ValueComparisonGauge.LeftInsideColor),
                });
                var clip = new Microsoft.Maui.Controls.Shapes.RectangleGeometry();
                insideForeground.Clip = clip;
                clip.Rect = new Rect(0, 0, 0, 100);
                clip.SetBinding(Microsoft.Maui.Controls.Shapes.RectangleGeometry.RectProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.DeltaClipping) });

                var insideForegroundRow = new Grid();
                insideForegroundRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });
                var insideForegroundBackgroundText = new Label() {
                    Text = "##0.00",
                    TextColor = Color.FromArgb("#FFFFFF"),
                    Rotation = -90,
                };
                insideForegroundBackgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundRow.Add(insideForegroundBackgroundText);

                var insideForegroundText = new Label() {
                    Rotation = -90,
                };
                insideForegroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                insideForegroundText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                insideForegroundText.SetBinding(Label.TextColorProperty, new Binding {
                    Path = nameof(ValueComparisonGauge.ForegroundColor),
                    Source = RelativeBindingSource.TemplatedParent
                });
                insideForegroundRow.Add(insideForegroundText);

                insideForeground.Content = insideForegroundRow;

                gauge.Add(insideForeground);

                return gauge;
            }));

            Add("VerticalColorableNoComparisonGaugeTemplate", new ControlTemplate(() => {
                var gauge = new Grid();

                var row = new Grid();
                row.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                var outsideBackground = new Grid();
                outsideBackground.SetBinding(Grid.BackgroundColorProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.OutsideColor) });

                var outsideRow = new Grid();
                outsideRow.AddColumnDefinition(new ColumnDefinition { Width = GridLength.Auto });

                {
                    var outsideRowLeftCell = new Grid();
                    outsideBackground.AddRowDefinition(new RowDefinition { Height = GridLength.Auto });

                    var backgroundText = new Label {
                        Text = "##0.00",
                        TextColor = Color.FromArgb("#FFFFFF"),
                        Rotation = -90,
                    };
                    backgroundText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    outsideRowLeftCell.Children.Add(backgroundText);

                    var currentValueText = new Label {
                        Rotation = -90,
                    };
                    currentValueText.SetBinding(Label.FontSizeProperty, new TemplateBinding { Path = nameof(ValueGauge.CurrentValueFontSize) });
                    currentValueText.SetBinding(Label.TextProperty, new TemplateBinding { Path = nameof(ValueComparisonGauge.CurrentValueText) });
                    currentValueText.SetBinding(Label.TextColorProperty, new Binding {
                        Path = nameof(ValueComparisonGauge.ForegroundColor),
                        Source = RelativeBindingSource.TemplatedParent
                    });

                    outsideRowLeftCell.Children.Add(currentValueText);

                    outsideRow.Add(outsideRowLeftCell);
                }

                outsideBackground.Children.Add(outsideRow);

                gauge.Add(outsideBackground);

                return gauge;
            }));


            Add("HorizontalValueComparisonGaugeStyle", new Style(typeof(ValueComparisonGauge)) {
                Setters = {
                    new Setter {
                        Property = TemplatedView.ControlTemplateProperty,
                        Value = this["HorizontalAbsoluteValueComparisonGaugeTemplate"],
                    },
                    new Setter {
                        Property = ValueGauge.TitleFontSizeProperty,
                        Value = (double) Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                    },
                    new Setter {
                        Property = ValueGauge.CurrentValueFontSizeProperty,
                        Value = (double) Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                    },
                },

                Triggers = {
                    new DataTrigger(typeof(ValueComparisonGauge)) {
                        Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                        Value = true,
                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["HorizontalDeltaValueComparisonGaugeTemplate"],
                            }
                        }
                    },
                }
            });

            Add("HorizontalColorableValueComparisonGaugeStyle", new Style(typeof(ValueComparisonGauge)) {
                Setters = {
                    new Setter {
                        Property = TemplatedView.ControlTemplateProperty,
                        Value = this["HorizontalColorableAbsoluteValueComparisonGaugeTemplate"],
                    },
                    new Setter {
                        Property = ValueGauge.TitleFontSizeProperty,
                        Value = (double) Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                    },
                    new Setter {
                        Property = ValueGauge.CurrentValueFontSizeProperty,
                        Value = (double) Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                    },
                },

                Triggers = {
                    new MultiTrigger(typeof(ValueComparisonGauge)) {
                        Conditions = {
                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                                Value = true,
                            },

                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowComparison), Source = RelativeBindingSource.Self },
                                Value = true,
                            },
                        },

                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["HorizontalColorableDeltaValueComparisonGaugeTemplate"],
                            }
                        }
                    },

                    new MultiTrigger(typeof(ValueComparisonGauge)) {
                        Conditions = {
                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                                Value = false,
                            },

                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowComparison), Source = RelativeBindingSource.Self },
                                Value = true,
                            },
                        },

                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["HorizontalColorableAbsoluteValueComparisonGaugeTemplate"],
                            }
                        }
                    },

                    new DataTrigger(typeof(ValueComparisonGauge)) {
                        Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowComparison), Source = RelativeBindingSource.Self },
                        Value = false,
                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["HorizontalColorableNoComparisonGaugeTemplate"],
                            }
                        }
                    },
                }
            });


            Add("VerticalValueComparisonGaugeStyle", new Style(typeof(ValueComparisonGauge)) {
                Setters = {
                    new Setter {
                        Property = TemplatedView.ControlTemplateProperty,
                        Value = this["VerticalAbsoluteValueComparisonGaugeTemplate"],
                    },
                },

                BasedOn = (Style) this["HorizontalValueComparisonGaugeStyle"],

                Triggers = {
                    new DataTrigger(typeof(ValueComparisonGauge)) {
                        Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                        Value = true,
                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["VerticalDeltaValueComparisonGaugeTemplate"],
                            }
                        }
                    },

                    new DataTrigger(typeof(ValueComparisonGauge)) {
                        Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                        Value = false,
                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["VerticalAbsoluteValueComparisonGaugeTemplate"],
                            }
                        }
                    },
                }
            });

            Add("VerticalColorableValueComparisonGaugeStyle", new Style(typeof(ValueComparisonGauge)) {
                Setters = {
                    new Setter {
                        Property = TemplatedView.ControlTemplateProperty,
                        Value = this["VerticalColorableAbsoluteValueComparisonGaugeTemplate"],
                    },
                    new Setter {
                        Property = ValueGauge.TitleFontSizeProperty,
                        Value = (double) Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                    },
                    new Setter {
                        Property = ValueGauge.CurrentValueFontSizeProperty,
                        Value = (double) Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                    },
                },

                Triggers = {
                    new MultiTrigger(typeof(ValueComparisonGauge)) {
                        Conditions = {
                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                                Value = true,
                            },

                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowComparison), Source = RelativeBindingSource.Self },
                                Value = true,
                            },
                        },

                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["VerticalColorableDeltaValueComparisonGaugeTemplate"],
                            }
                        }
                    },

                    new MultiTrigger(typeof(ValueComparisonGauge)) {
                        Conditions = {
                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowDelta), Source = RelativeBindingSource.Self },
                                Value = false,
                            },

                            new BindingCondition {
                                Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowComparison), Source = RelativeBindingSource.Self },
                                Value = true,
                            },
                        },

                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["VerticalColorableAbsoluteValueComparisonGaugeTemplate"],
                            }
                        }
                    },

                    new DataTrigger(typeof(ValueComparisonGauge)) {
                        Binding = new Binding { Path = nameof(ValueComparisonGauge.ShowComparison), Source = RelativeBindingSource.Self },
                        Value = false,
                        Setters = {
                            new Setter {
                                Property = TemplatedView.ControlTemplateProperty,
                                Value = this["VerticalColorableNoComparisonGaugeTemplate"],
                            }
                        }
                    },
                }
            });

            Add(new Style(typeof(ValueComparisonGauge)) {
                BasedOn = (Style) this["HorizontalValueComparisonGaugeStyle"],
            });
        }
    }
}
