/*
 * Presents a license agreement's text, decoded from its UTF-8 bytes, for the user to accept or
 * reject. Accepting records the agreement's timestamp with the license service and then invokes
 * the callback. Rejecting only invokes the callback, so the caller must check the service to learn
 * the outcome; MainViewModel does this after its completion source is set. Both actions run
 * through m_interlocked.Execute.
 */
using System.Text;
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apex.Core.Licensing;
using GalriRa.Apex.Core.Services;
using CommunityToolkit.Mvvm.Input;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.ViewModels;

public partial class LicenseAcceptanceViewModel(
    ILicenseAgreement licenseAgreement,
    Action callback,
    IInterlocked interlocked,
    ILicenseAgreementService licenseAgreementService) :

    ILicenseAcceptanceViewModel
{
    private readonly ILicenseAgreement m_licenseAgreement = licenseAgreement;
    private readonly Action m_callback = callback;
    private readonly IInterlocked m_interlocked = interlocked;
    private readonly ILicenseAgreementService m_licenseAgreementService = licenseAgreementService;

    /// <summary>
    /// The agreement is read once, at construction.
    /// </summary>
    public string Content { get; } = Encoding.UTF8.GetString(licenseAgreement.ReadLicenseAgreement());
    public DateTime Timestamp => m_licenseAgreement.Timestamp;

    [RelayCommand]
    private void AcceptLicenseAgreement()
    {
        m_interlocked.Execute(() =>
        {
            m_licenseAgreementService.AcceptLicenseAgreement(m_licenseAgreement.Timestamp);
            m_callback();
        });
    }

    [RelayCommand]
    private void RejectLicenseAgreement()
    {
        m_interlocked.Execute(m_callback);
    }
}
