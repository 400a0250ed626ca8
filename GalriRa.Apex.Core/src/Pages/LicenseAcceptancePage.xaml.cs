/*
 * Builds the license acceptance page from its compiled XAML and binds it to an injected view
 * model.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apex.Core.ViewModels;

namespace GalriRa.Apex.Core.Pages;

[ExcludeFromCodeCoverage]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LicenseAcceptancePage : ContentPage
{
    public LicenseAcceptancePage(ILicenseAcceptanceViewModel licenseAgreementViewModel)
    {
        InitializeComponent();
        // Bindings declared in the page's XAML resolve against this view model.
        BindingContext = licenseAgreementViewModel;
    }
}
