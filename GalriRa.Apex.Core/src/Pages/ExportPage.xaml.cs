/*
 * Code-behind for a MAUI export page that expects an IExportViewModel as its BindingContext. The
 * constructor runs ApplyBindings once, which binds the named controls to view-model properties by
 * path, and the event handlers write the user's choices back. Overlay radio buttons are bound one
 * way, and their choice returns through RadioButton_OnCheckedChanged, which also handles
 * clip-region buttons. The lap list gets its selection through LapSelectionConverter and sends
 * changes back through LapsSelection_OnSelectionChanged. Cancel runs CancelExportCommand only
 * after a confirmation prompt.
 */
using System.Globalization;
using GalriRa.Apex.Core.BindingHelpers;
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Enums;
using GalriRa.Apex.Core.Resources;
using GalriRa.Apex.Core.ViewModels.Pages;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using CommunityToolkit.Maui.Converters;
using Qualefen.Playback;
using Microsoft.Maui.Controls.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Pages;

/// <summary>
/// The export content page.
/// </summary>
[ExcludeFromCodeCoverage]
public partial class ExportPage : ContentPage
{
    public ExportPage():base()
    {
        // Must run before ApplyBindings, because it creates the named controls that ApplyBindings
        // uses; in the other order those fields would still be null.
        InitializeComponent();

        ApplyBindings();
    }

    /// <summary>
    /// Resolves to true when the user taps the Yes button and false for No.
    /// </summary>
    public Task<bool> DisplayCancelExportPrompt()
    {
        var title = Strings.Pages_Export_Processing_Cancel_Title_Windows;
        var message = Strings.Pages_Export_Processing_Cancel_Message_Windows;

        return DisplayAlert(title,
                            message,
                            Strings.Dialog_Yes,
                            Strings.Dialog_No);
    }
    
    /// <summary>
    /// Cancel asks first; the running export is cancelled only when the user confirms.
    /// </summary>
    private async void CancelButton_OnClicked(object sender, EventArgs e)
    {
        // The && short-circuits, so the prompt appears only when the context is an export view
        // model; the command takes no parameter.
        if (BindingContext is IExportViewModel viewModel && await DisplayCancelExportPrompt())
            await viewModel.CancelExportCommand.ExecuteAsync(null);
    }

    private void RadioButton_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // The button's Value carries its tag, and the switch below reads that tag; senders that
        // are not radio buttons, or a page without an export view model, are ignored.
        if (sender is not RadioButton { Value: var tag } || BindingContext is not IExportViewModel viewModel)
        {
            return;
        }

        // CheckedChanged also fires on the button being unchecked; without this check that button
        // would write its own, now stale, tag over the new choice.
        if (!e.Value) return;

        // The tag's runtime type picks the property: a ClipRegion sets ClipRegion, an
        // OverlayGroupTag sets OverlayType, and null or any other type changes nothing.
        switch (tag)
        {
            case null:
                break;
            case ClipRegion clipRegion:
                viewModel.ClipRegion = clipRegion;
                break;
            case OverlayGroupTag overlayType:
                viewModel.OverlayType = overlayType;
                break;
            default:
                break;
        }
    }

    private void ApplyBindings()
    {
        // Shows the loading view until IsInitialised becomes true.
        loadingView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsInitialised), converter: new InvertedBoolConverter()));

        // Bound to the loading view rather than the view model, so the main view is visible
        // exactly when the loading view is hidden.
        mainView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IsVisible), converter: new InvertedBoolConverter(), source: loadingView));

        exportingView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsExporting)));

        bufferingOverlay.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsExporting)));

        pausedOverlay.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsExporting)));

        // The path Value resolves against this label's own binding context, so it shows text only
        // when that context has a Value property, such as a BindableInt.
        pausedProgressLabel.SetBinding(Label.TextProperty,
            new Binding(nameof(BindableInt.Value)));

        pausePlaybackButton.SetBinding(Button.CommandProperty,
            new Binding(nameof(IExportViewModel.PausePreviewPlaybackCommand)));

        pausePlaybackButton.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsExporting)));

        progressLabel.SetBinding(Label.TextProperty,
            new Binding(nameof(BindableInt.Value)));

        resetExportCommand.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsExporting)));

        copyToClipboardCommand.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.IsComplete)));

        // IsEqualConverter compares ClipRegion with the parameter, so only the options view
        // matching the current region is visible; for example, FastestLap shows only this one.
        fastestLapClipRegionOptionsView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.ClipRegion), converter: new IsEqualConverter(),
                converterParameter: ClipRegion.FastestLap));

        entireOutingClipRegionOptionsView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.ClipRegion), converter: new IsEqualConverter(),
                converterParameter: ClipRegion.EntireOuting));

        selectedLapsClipRegionOptionsView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding(nameof(IExportViewModel.ClipRegion), converter: new IsEqualConverter(),
                converterParameter: ClipRegion.SelectedLaps));

        // The lap list can be used only while the default clip-region button is unchecked.
        lapsSelection.SetBinding(VisualElement.IsEnabledProperty,
            new Binding(nameof(RadioButton.IsChecked), converter: new InvertedBoolConverter(),
                source: defaultClipRegionRadioButton));

        lapsSelection.SetBinding(ItemsView.ItemsSourceProperty,
            new Binding(nameof(IExportViewModel.OutingLaps)));

        // The list keeps its selection in a list of its own, changed in place as the user selects:
        // the view model's laps are copied into it, and each change is copied back into
        // SelectedLaps.
        lapsSelection.SetBinding(SelectableItemsView.SelectedItemsProperty,
            new Binding(nameof(IExportViewModel.SelectedLaps), BindingMode.OneWay, new LapSelectionConverter()));
        // Subscribed here so that user selections flow back to the view model, because the binding
        // above is one way.
        lapsSelection.SelectionChanged += LapsSelection_OnSelectionChanged;

        // One way: the radio buttons' CheckedChanged handler writes the choice back.
        sportRadioButton.SetBinding(RadioButton.IsCheckedProperty,
            new Binding(nameof(IExportViewModel.OverlayType), BindingMode.OneWay, new IsEqualConverter(),
                OverlayGroupTags.Sport));

        trackRadioButton.SetBinding(RadioButton.IsCheckedProperty,
            new Binding(nameof(IExportViewModel.OverlayType), BindingMode.OneWay, new IsEqualConverter(),
                OverlayGroupTags.Track));

        timingRadioButton.SetBinding(RadioButton.IsCheckedProperty,
            new Binding(nameof(IExportViewModel.OverlayType), BindingMode.OneWay, new IsEqualConverter(),
                OverlayGroupTags.Timing));

        noneRadioButton.SetBinding(RadioButton.IsCheckedProperty,
            new Binding(nameof(IExportViewModel.OverlayType), BindingMode.OneWay, new IsEqualConverter(),
                OverlayGroupTags.None));

        // These string paths are resolved at run time, so renaming a nested view-model property
        // breaks the binding without any compile error.
        previewOverlayView.SetBinding(BindingContextProperty,
            new Binding("VideoAnalysisViewModel.PrimaryAnalysisOverlayViewModel.OverlayLayoutContainer"));

        offsetPreviewOverlayContainer.SetBinding(BindingContextProperty,
            new Binding("VideoAnalysisViewModel.PrimaryVideoViewModel"));

        playPausePlaybackButton.SetBinding(Button.CommandProperty,
            new Binding("VideoAnalysisViewModel.PlaybackViewModel.PlayPauseCommand"));

        // The text is Play while Paused and Pause while Playing; in any other state the button
        // keeps the text it was given elsewhere.
        playPausePlaybackButton.Triggers.Add(new DataTrigger(typeof(Button))
        {
            Binding = new Binding("VideoAnalysisViewModel.PlaybackViewModel.State"),
            Value = PlaybackState.Paused,
            Setters =
            {
                new Setter
                {
                    Property = Button.TextProperty,
                    Value = GalriRa.Apex.Core.Resources.Strings.VideoAnalysisPageTemplateStrings.PlayText
                }
            }
        });

        playPausePlaybackButton.Triggers.Add(new DataTrigger(typeof(Button))
        {
            Binding = new Binding("VideoAnalysisViewModel.PlaybackViewModel.State"),
            Value = PlaybackState.Playing,
            Setters =
            {
                new Setter
                {
                    Property = Button.TextProperty,
                    Value = GalriRa.Apex.Core.Resources.Strings.VideoAnalysisPageTemplateStrings.PauseText
                }
            }
        });

        // The scrubber is enabled only when the controller implements IPlaybackController; null or
        // any other controller disables it.
        playbackScrubberSlider.SetBinding(VisualElement.IsEnabledProperty,
            new Binding("VideoAnalysisViewModel.PlaybackViewModel.PlaybackController",
                converter: new ReadWritePlaybackControllerConverter()));

        playbackPositionLabel.SetBinding(Label.TextProperty,
            new Binding("VideoAnalysisViewModel.PlaybackViewModel.RelativePosition"));
    }

    private void LapsSelection_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Takes a fresh list of the selected LapItem objects; items of any other type are dropped.
        var laps = e.CurrentSelection.OfType<LapItem>().ToList();
        // Assigns only when the order or the items differ, so if the view model notifies the
        // change and SelectedItems is rebound, the repeated SelectionChanged stops here instead of
        // looping.
        if (BindingContext is IExportViewModel viewModel && !laps.SequenceEqual(viewModel.SelectedLaps))
            viewModel.SelectedLaps = laps;
    }

    /// <summary>
    /// Copies the laps into a new List&lt;object&gt;, which is the list type SelectedItems holds. A
    /// null value or a value that is not a LapItem sequence gives null, and ConvertBack writes
    /// nothing back.
    /// </summary>
    private sealed class LapSelectionConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => (value as IEnumerable<LapItem>)?.Cast<object>().ToList();

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => Binding.DoNothing;
    }

    /// <summary>
    /// Maps the controller to a bool for IsEnabled, true only when it implements
    /// IPlaybackController; the binding never writes back.
    /// </summary>
    private sealed class ReadWritePlaybackControllerConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is IPlaybackController;

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => Binding.DoNothing;
    }
}
