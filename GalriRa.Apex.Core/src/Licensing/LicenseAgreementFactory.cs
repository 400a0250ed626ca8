/*
 * Factory building a license agreement from an optional stream and a timestamp; the caller
 * disposes the Owned result.
 */
using System;
using System.IO;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Apex.Core.Licensing;

public delegate Owned<ILicenseAgreement> LicenseAgreementFactory(Stream? licenseAgreement, DateTime timestamp);
