/*
 * Obsolete contract for a disposable, change-notifying page view model that is handed its page.
 */
using System;
using System.ComponentModel;

namespace GalriRa.UI.ViewModels;

[Obsolete("Page viewmodels should be using IInitializableViewModel instead.")]
public interface IBasePageViewModel : IDisposable, INotifyPropertyChanged
{
    void SetPage(Microsoft.Maui.Controls.Page page);
}
