/*
 * Tracks license acceptance: the accepted timestamp if any, the latest agreement as an Autofac
 * Owned instance the caller disposes, and methods to accept or replace it.
 */
using Autofac.Features.OwnedInstances;
using GalriRa.Apex.Core.Licensing;
using System;

namespace GalriRa.Apex.Core.Services
{
    public interface ILicenseAgreementService
    {
        DateTime? AcceptedLicenseAgreementTimestamp { get; }

        Owned<ILicenseAgreement>? GetLatestAvailableLicenseAgreement();

        void AcceptLicenseAgreement(DateTime timestamp);

        void UpdateLicenseAgreement(byte[] licenseAgreement, DateTime timestamp);
    }
}
