// Stand-in for Sentry.Maui's UseSentry and SentryMauiOptions (package not served), and for
// AddCommunityToolkitIntegration of Sentry.Maui.CommunityToolkit.Mvvm: the served Sentry core
// package does the work; the SDK is started with the given options, reporting only to the DSN in
// SENTRY_DSN, and its hub is registered as IHub. Only the members the program uses.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Sentry;
using Sentry.Extensibility;

namespace Sentry.Maui
{
    public class SentryMauiOptions : SentryOptions
    {
    }

    public static class SentryOptionsExtensions
    {
        /// <summary>
        /// The integration traces the toolkit's relay commands run from MAUI views; this stand-in
        /// has no MAUI view tracing to join it to, so the options are handed back as they are.
        /// </summary>
        public static SentryMauiOptions AddCommunityToolkitIntegration(this SentryMauiOptions options) => options;
    }
}

namespace Microsoft.Maui.Hosting
{
    using Sentry.Maui;

    public static class SentryMauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions>? configureOptions)
        {
            var options = new SentryMauiOptions();
            configureOptions?.Invoke(options);
            // The DSN the program names is a fixed address that no run may call: reports go only
            // where SENTRY_DSN points (CI points it at this machine); without it the SDK is off.
            options.Dsn = Environment.GetEnvironmentVariable("SENTRY_DSN") ?? string.Empty;
            SentrySdk.Init(options);
            builder.Services.AddSingleton<IHub>(HubAdapter.Instance);
            return builder;
        }
    }
}
