/*
 * Registers Sentry on the MAUI builder with fixed options and a before-send filter. The filter
 * runs for each event. It clears the device name and drops the event when no dependency service
 * can be reached or tracking consent is not set. It also drops one known COMException case.
 * Otherwise it attaches a copy of the app log file.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using GalriRa.Apps.Logging;
using GalriRa.Apps.Services;
using Microsoft.Maui.Hosting;
using Sentry;
using Sentry.Maui;

namespace GalriRa.Apex.Core.Config;

[ExcludeFromCodeCoverage]
public static class SentryConfig
{
    public static MauiAppBuilder UseConfiguredSentry(this MauiAppBuilder builder)
    {
        return builder.UseSentry(options =>
        {
            options.Dsn = "https://examplePublicKey@o0.ingest.sentry.io/0";
            // A rate of 1.0 samples every transaction.
            options.TracesSampleRate = 1.0;
            options.SendDefaultPii = false;
            options.AutoSessionTracking = true;
            options.AddCommunityToolkitIntegration();
            options.SetBeforeSend((@event, hint) =>
            {
                @event.Contexts.Device.Name = null;

                var scopedDependencyService = App.Current?.DependencyService;
                // Returning null from the before-send callback discards the event; here that
                // happens when there is no current app or it has no dependency service.
                if (scopedDependencyService is null)
                {
                    return null;
                }

                var isTrackingConsentGiven = scopedDependencyService.Resolve<IAppSettingsService>().GetBool("TrackingConsentGiven");

                if (!isTrackingConsentGiven.Value)
                {
                    return null;
                }

                // This matches only when the innermost exception is a COMException and the outer
                // exception carries this exact HResult.
                if (@event.Exception?.GetBaseException() is COMException comException)
                {
                    if (@event.Exception?.HResult == -2146233079)
                    {
                        options.DiagnosticLogger?.Log(SentryLevel.Debug, "Discarding known COMException from shutdown process.");
                        return null;
                    }
                }

                // The log is copied while the file logger is paused, and the pause ends when the
                // using block disposes it. Each copy overwrites any earlier sentryApp.log in the
                // log directory.
                using (scopedDependencyService.Resolve<IFileLogger>().EnterPause())
                {
                    var loggingStorageProvider = scopedDependencyService.Resolve<ILoggingStorageProvider>();
                    var eventLogFilePath = $"{loggingStorageProvider.LogDirectory}{Path.DirectorySeparatorChar}sentryApp.log";
                    File.Copy(loggingStorageProvider.LogFilePath, eventLogFilePath, true);
                    hint.AddAttachment(eventLogFilePath);
                }

                return @event;
            });
        });
    }
}
