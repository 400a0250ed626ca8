using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using GalriRa.Apex.Core.Services;
using GalriRa.Apps.Presentation;
using GalriRa.DataAccess;
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Input;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.ViewModels.DeveloperTesting;

/// <summary>
/// View model for the testing page used to test license agreement implementation/features.
/// </summary>
[ExcludeFromCodeCoverage]
public class LicenseAgreementTestingViewModel : NotificationObject
{
    private readonly ILicenseAgreementService m_licenseAgreementService;

    private DateTime? m_latestAvailableLicenseAgreementTimestamp;

    private string? m_latestAvailableLicenseAgreementContent;

    /// <summary>
    /// Defaults to the current local date and time of day, split the same way the persisted
    /// timestamp is later rebuilt.
    /// </summary>
    private DateTime m_newLicenseAgreementDate = DateTime.Now.Date;

    private TimeSpan m_newLicenseAgreementTime = DateTime.Now.TimeOfDay;

    private string? m_newLicenseAgreementContent;


    /// <summary>
    /// Constructor.
    /// </summary>
    public LicenseAgreementTestingViewModel(
        IDeviceStorageProvider deviceStorageProvider,
        ICommandFactory commandFactory,
        ILicenseAgreementService licenseAgreementService,
        Lazy<IDispatcher> dispatcher) : base(dispatcher)
    {
        m_licenseAgreementService = licenseAgreementService;

        PersistedLicenseAgreementDirectory = deviceStorageProvider.AppDataDirectory;

        GetLatestAvailableLicenseAgreementCommand = commandFactory.Create(GetLatestAvailableLicenseAgreement);

        // Accepting is only enabled for a non-null timestamp that differs from the one already
        // accepted, so re-accepting the same agreement is blocked.
        AcceptLicenseAgreementCommand = commandFactory.Create<DateTime?>(
            AcceptLicenseAgreement,
            timestamp => timestamp != null && timestamp != m_licenseAgreementService.AcceptedLicenseAgreementTimestamp);

        // Persisting is enabled only when the new content has at least one non-whitespace
        // character.
        PersistLicenseAgreementCommand = commandFactory.Create(
            PersistNewLicenseAgreement,
            () => !string.IsNullOrWhiteSpace(m_newLicenseAgreementContent));
    }


    /// <summary>
    /// Accessor for the cached accepted license agreement timestamp settings, if any.
    /// </summary>
    /// <remarks>Timestamp is represented the local timezone.</remarks>
    public DateTime? AcceptedLicenseAgreementTimestamp =>
        m_licenseAgreementService.AcceptedLicenseAgreementTimestamp?.ToLocalTime();

    /// <summary>
    /// Accessor for the latest available cached license agreement timestamp.
    /// </summary>
    /// <remarks>Timestamp is represented the local timezone.</remarks>
    public DateTime? LatestAvailableLicenseAgreementTimestamp
    {
        get => m_latestAvailableLicenseAgreementTimestamp;
        private set => SetProperty(ref m_latestAvailableLicenseAgreementTimestamp, value);
    }

    /// <summary>
    /// Accessor for the latest available cached license agreement content.
    /// </summary>
    public string? LatestAvailableLicenseAgreementContent
    {
        get => m_latestAvailableLicenseAgreementContent;
        private set => SetProperty(ref m_latestAvailableLicenseAgreementContent, value);
    }

    /// <summary>
    /// The date value for which to attach to the license agreement upon persistence.
    /// </summary>
    public DateTime NewLicenseAgreementDate
    {
        get => m_newLicenseAgreementDate;
        set => SetProperty(ref m_newLicenseAgreementDate, value);
    }

    /// <summary>
    /// The time value for which to attach to the license agreement upon persistence.
    /// </summary>
    public TimeSpan NewLicenseAgreementTime
    {
        get => m_newLicenseAgreementTime;
        set => SetProperty(ref m_newLicenseAgreementTime, value);
    }

    /// <summary>
    /// The license agreement content to persist.
    /// </summary>
    public string? NewLicenseAgreementContent => m_newLicenseAgreementContent;


    /// <summary>
    /// Accessor for the absolute path to the directory in which license agreements are persisted.
    /// </summary>
    public string PersistedLicenseAgreementDirectory { get; }

    /// <summary>
    /// Public command for retrieving the latest available license agreement.
    /// </summary>
    public ICommand GetLatestAvailableLicenseAgreementCommand { get; }

    /// <summary>
    /// Public command for accepting the license agreement.
    /// </summary>
    public ICommand<DateTime?> AcceptLicenseAgreementCommand { get; }

    /// <summary>
    /// Public command for persisting the new license agreement.
    /// </summary>
    public ICommand PersistLicenseAgreementCommand { get; }


    private void GetLatestAvailableLicenseAgreement()
    {
        // The agreement is an owned instance; the using releases it once its timestamp and content
        // are read.
        using var ownedLicenseAgreement = m_licenseAgreementService.GetLatestAvailableLicenseAgreement();

        // Display license agreement properties.
        LatestAvailableLicenseAgreementTimestamp = ownedLicenseAgreement.Value.Timestamp.ToLocalTime();

        // The agreement body is read as raw bytes and shown as UTF-8 text, the same encoding
        // PersistNewLicenseAgreement writes.
        LatestAvailableLicenseAgreementContent = Encoding.UTF8.GetString(ownedLicenseAgreement.Value.ReadLicenseAgreement());
    }

    private void AcceptLicenseAgreement(DateTime? timestamp)
    {
        // The command may still be invoked with null despite its CanExecute check, so null is
        // ignored here.
        if (timestamp is not {} anyTimestamp)
        {
            return;
        }

        m_licenseAgreementService.AcceptLicenseAgreement(anyTimestamp);

        // The accepted timestamp is read from the service, so the binding must be told it changed.
        NotifyPropertyChanged(nameof(AcceptedLicenseAgreementTimestamp));
    }

    private void PersistNewLicenseAgreement()
    {
        // Repeats the CanExecute rule so a direct call with empty or whitespace content persists
        // nothing.
        if (m_newLicenseAgreementContent is not {} content ||
            string.IsNullOrWhiteSpace(content))
        {
            return;
        }

        m_licenseAgreementService.UpdateLicenseAgreement(
            licenseAgreement: Encoding.UTF8.GetBytes(content),
            timestamp: m_newLicenseAgreementDate.Date.Add(m_newLicenseAgreementTime));
    }
}
