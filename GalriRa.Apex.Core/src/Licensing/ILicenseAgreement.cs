/*
 * Disposable license agreement with a timestamp, whose content is read as raw bytes.
 */
using System;

namespace GalriRa.Apex.Core.Licensing;

public interface ILicenseAgreement: IDisposable
{
    DateTime Timestamp { get; }
    byte[] ReadLicenseAgreement();
}
