/*
 * View model that shows a license agreement's content and timestamp with accept and reject
 * commands, and its factory builds it from an agreement plus a callback Action.
 */
using GalriRa.Apex.Core.Licensing;
using CommunityToolkit.Mvvm.Input;
using System;

namespace GalriRa.Apex.Core.ViewModels;

public delegate ILicenseAcceptanceViewModel LicenseAcceptanceViewModelFactory(ILicenseAgreement licenseAgreement, Action callback);

public interface ILicenseAcceptanceViewModel
{
    string Content { get; }

    DateTime Timestamp { get; }

    IRelayCommand AcceptLicenseAgreementCommand { get; }

    IRelayCommand RejectLicenseAgreementCommand { get; }
}
