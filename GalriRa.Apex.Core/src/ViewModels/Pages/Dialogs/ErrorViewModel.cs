using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalriRa.Apex.Core.ViewModels.Pages.Dialogs;

/// <summary>
/// The non-fatal error popup; its title and message arrive as the popup's parameters, keyed by
/// the property names.
/// </summary>
public partial class ErrorViewModel(IPopupService popupService) : ObservableObject, IQueryAttributable
{
    [ObservableProperty]
    private string? m_title;

    [ObservableProperty]
    private string? m_message;

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue(nameof(Title), out var title))
            Title = title as string;
        if (query.TryGetValue(nameof(Message), out var message))
            Message = message as string;
    }

    [RelayCommand]
    private Task CloseButtonTapped()
    {
        // The popup is shown on the main window's shell (see DialogService), which Shell.Current
        // cannot tell while another window is the active one.
        return popupService.ClosePopupAsync(Application.Current!.Windows[0].Page!.Navigation);
    }
}
