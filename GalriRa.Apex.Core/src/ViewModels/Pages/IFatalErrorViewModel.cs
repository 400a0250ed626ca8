/*
 * Fatal-error page state: editable user feedback text plus commands to send a report and to close.
 */
using Qualefen.Input;
using System.ComponentModel;

namespace GalriRa.Apex.Core.ViewModels.Pages;

public interface IFatalErrorViewModel : INotifyPropertyChanged
{
    string UserFeedbackMessage { get; set; }

    ICommand SendReportCommand { get; }
    
    ICommand CloseCommand { get; }
}
