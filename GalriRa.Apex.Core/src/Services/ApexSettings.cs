/*
 * Declares application setting keys as string constants equal to their own names. Each key is
 * tagged with the value type and default that the settings attribute records. They cover the main
 * window state and bounds, and two license agreement timestamps stored as strings.
 */
using System;
using GalriRa.Apps.Services;

namespace GalriRa.Apex.Core.Services;

public static class ApexSettings
{
    [AppSetting(typeof(bool), DefaultValue = false)]
    public const string MainWindowMaximized = nameof(MainWindowMaximized);

    /// <summary>
    /// NaN is the default for each window coordinate and size. NaN compares unequal to every value,
    /// itself included, so it must be tested with double.IsNaN.
    /// </summary>
    [AppSetting(typeof(double), DefaultValue = Double.NaN)]
    public const string MainWindowX = nameof(MainWindowX);

    [AppSetting(typeof(double), DefaultValue = Double.NaN)]
    public const string MainWindowY = nameof(MainWindowY);

    [AppSetting(typeof(double), DefaultValue = Double.NaN)]
    public const string MainWindowWidth = nameof(MainWindowWidth);

    [AppSetting(typeof(double), DefaultValue = Double.NaN)]
    public const string MainWindowHeight = nameof(MainWindowHeight);

    [AppSetting(typeof(string), DefaultValue = null)]
    public const string AcceptedLicenseAgreementTimestamp = nameof(AcceptedLicenseAgreementTimestamp);

    [AppSetting(typeof(string), DefaultValue = null)]
    public const string PersistedLicenseAgreementTimestamp = nameof(PersistedLicenseAgreementTimestamp);
}
