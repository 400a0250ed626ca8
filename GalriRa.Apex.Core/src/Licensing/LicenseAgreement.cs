namespace GalriRa.Apex.Core.Licensing;

/// <summary>
/// Encapsulates the details of an updated end user license agreement, including
/// the timestamp of the license, and the legal license agreement text itself.
/// </summary>
public class LicenseAgreement :
    ILicenseAgreement
{
    private readonly Stream m_licenseAgreement;
    private bool m_isDisposed;

    /// <summary>
    /// Constructs a new instance of the <see cref="LicenseAgreement"/> class.
    /// </summary>
    /// <param name="licenseAgreement">A stream containing license agreement text.</param>
    /// <param name="timestamp">The timestamp of the license.</param>
    public LicenseAgreement(Stream licenseAgreement, DateTime timestamp)
    {
        m_licenseAgreement = licenseAgreement;
        Timestamp = timestamp.ToUniversalTime();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(true);

        // Suppress finalization.
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;
            m_licenseAgreement.Dispose();
        }
    }

    /// <inheritdoc />
    public DateTime Timestamp { get; }

    /// <inheritdoc />
    public byte[] ReadLicenseAgreement()
    {
        m_licenseAgreement.Position = 0;

        byte[] data = new byte[m_licenseAgreement.Length];

        m_licenseAgreement.ReadExactly(data);

        return data;
    }
}

#pragma warning disable IDE0055 // Formatting rule
/// <summary>
/// A class containing static data about the Apex app bundled license agreement.
/// </summary>
/// <remarks>
/// This class is populated at design time by a T4 template.  
/// </remarks>
[GeneratedCode("dotnet-t4", "2.2.1")]
public static class BundledLicenseAgreementInfo
{
    /// <summary>
    /// The date and time of the 2025-12-11 09:26:19UTC license agreement.
    /// </summary>
    public static readonly DateTime BundledLicenseAgreementTimestamp = DateTime.Parse("2025-12-11T09:26:19Z");
}
#pragma warning restore IDE0055
