using GalriRa.Apex.Core.Enums;
using GalriRa.Apex.Core.Resources;
using GalriRa.Apex.Core.ViewModels.Pages;
using GalriRa.Tags.Overlays.Schema;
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
        InitializeComponent();
    }

    /// <summary>
    /// Resolves to true only when the user picks Yes, confirming that the running export should be
    /// cancelled.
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
    
    private void RadioButton_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if (sender is not RadioButton { Value: var tag } || BindingContext is not IExportViewModel viewModel)
        {
            return;
        }

        // CheckedChanged also fires for the button being unchecked; acting on it would let the
        // deselected option overwrite the new choice.
        if (!e.Value) return;

        // Both radio groups share this handler; the type of the button's Value decides which
        // setting it changes, and any other value is ignored.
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
}
