/*
 * Base video content view holding a bindable video view model and a mute flag. Setting
 * VideoViewModel calls the virtual OnVideoViewModelChanged with the new value; that method does
 * nothing here, so derived views can swap their content. ToggleMute flips IsMuted.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apps.ViewModels.Analysis.Video;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Controls;

[ExcludeFromCodeCoverage]
public partial class VideoControl : ContentView
{
    /// <summary>
    /// Two-way by default; the change callback casts the bindable to VideoControl and forwards only
    /// the new value.
    /// </summary>
    public static readonly BindableProperty VideoViewModelProperty =
        BindableProperty.Create(
            nameof(VideoViewModel),
            typeof(IVideoViewModel),
            typeof(VideoControl),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, _, newValue) =>
                ((VideoControl)bindable).OnVideoViewModelChanged((IVideoViewModel)newValue));

    public IVideoViewModel VideoViewModel
    {
        get => (IVideoViewModel)GetValue(VideoViewModelProperty);
        set => SetValue(VideoViewModelProperty, value);
    }

    protected virtual void OnVideoViewModelChanged(IVideoViewModel videoViewModel)
    {
    }

    public static readonly BindableProperty IsMutedProperty =
        BindableProperty.Create(
            nameof(IsMuted),
            typeof(bool),
            typeof(VideoControl),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

    public bool IsMuted
    {
        get => (bool)GetValue(IsMutedProperty);
        set => SetValue(IsMutedProperty, value);
    }

    /// <summary>
    /// The RelayCommand attribute makes the toolkit generate a ToggleMuteCommand property, which is
    /// why the class is partial.
    /// </summary>
    [RelayCommand]
    private void ToggleMute()
    {
        IsMuted = !IsMuted;
    }
}
