/*
 * Page code-behind that builds its XAML layout, then binds to a LoggerTestingViewModel resolved
 * from the app's dependency service.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apex.Core.ViewModels.DeveloperTesting;

namespace GalriRa.Apex.Core.Pages.DeveloperTesting;

[ExcludeFromCodeCoverage]
public partial class LoggerTestingPage : ContentPage
{
    public LoggerTestingPage()
    {
        InitializeComponent();
        // Whether pages share one view model depends on how the service registered it.
        BindingContext = App.Current.DependencyService.Resolve<LoggerTestingViewModel>();
    }
}
