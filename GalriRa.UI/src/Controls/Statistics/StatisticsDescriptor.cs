/*
 * Templated view that carries a title and a subtitle for its control template to display; both are
 * string bindable properties that default to null and flow one way from the source.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Controls.Statistics;

public class StatisticsDescriptor : TemplatedView
{
    public StatisticsDescriptor() : base()
    {
    }

    /// <summary>
    /// With a null default, a template bound to Title or Subtitle shows nothing until a value is
    /// supplied.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(StatisticsDescriptor),
        null,
        BindingMode.OneWay);

    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(
        nameof(Subtitle),
        typeof(string),
        typeof(StatisticsDescriptor),
        null,
        BindingMode.OneWay);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }
}
