// Stand-in for Syncfusion.Maui.ProgressBar.SfCircularProgressBar (package not served): a ContentView
// that shows its Content and holds the progress values; the ring itself is not drawn. Only the
// members the program uses.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.ProgressBar;

public class SfCircularProgressBar : ContentView
{
    public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfCircularProgressBar), 0d);

    public static readonly BindableProperty IsIndeterminateProperty = BindableProperty.Create(nameof(IsIndeterminate), typeof(bool), typeof(SfCircularProgressBar), false);

    public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(SfCircularProgressBar), 0d);

    public static readonly BindableProperty ProgressFillProperty = BindableProperty.Create(nameof(ProgressFill), typeof(Color), typeof(SfCircularProgressBar));

    public static readonly BindableProperty TrackFillProperty = BindableProperty.Create(nameof(TrackFill), typeof(Color), typeof(SfCircularProgressBar));

    /// <summary>
    /// Percent, from 0 to 100.
    /// </summary>
    public double Progress
    {
        get => (double)GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }

    public bool IsIndeterminate
    {
        get => (bool)GetValue(IsIndeterminateProperty);
        set => SetValue(IsIndeterminateProperty, value);
    }

    /// <summary>
    /// Milliseconds.
    /// </summary>
    public double AnimationDuration
    {
        get => (double)GetValue(AnimationDurationProperty);
        set => SetValue(AnimationDurationProperty, value);
    }

    public Color? ProgressFill
    {
        get => (Color?)GetValue(ProgressFillProperty);
        set => SetValue(ProgressFillProperty, value);
    }

    public Color? TrackFill
    {
        get => (Color?)GetValue(TrackFillProperty);
        set => SetValue(TrackFillProperty, value);
    }
}
