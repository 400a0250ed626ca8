/*
 * Builds the page's XAML content, then binds it to a license agreement testing view model resolved
 * from the app's dependency service.
 */
using Qualefen.Services;

namespace GalriRa.Apex.Core.Pages.DeveloperTesting;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public partial class LicenseAgreementTestingPage
{
	public LicenseAgreementTestingPage()
	{
		this.InitializeComponent();

		this.BindingContext = App.Current.DependencyService.Resolve<ViewModels.DeveloperTesting.LicenseAgreementTestingViewModel>();
	}
}
