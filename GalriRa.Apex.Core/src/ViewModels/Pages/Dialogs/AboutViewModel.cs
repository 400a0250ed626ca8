using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;

namespace GalriRa.Apex.Core.ViewModels.Pages.Dialogs;

/// <summary>
/// The About popup: the application's version, a link to more information and a close button.
/// </summary>
public partial class AboutViewModel(IAppInfo appInfo, IBrowser browser, IPopupService popupService)
{
    public string ApplicationVersion { get; } = appInfo.VersionString;

    [RelayCommand]
    private Task WebLinkTapped()
    {
        return browser.OpenAsync(new Uri(Uris.About), BrowserLaunchMode.External);
    }

    [RelayCommand]
    private Task CloseButtonTapped()
    {
        return popupService.ClosePopupAsync(Shell.Current.Navigation);
    }
}
