// Stand-in for Sentry.Maui's UseSentry and SentryMauiOptions (package not served), and for
// AddCommunityToolkitIntegration of Sentry.Maui.CommunityToolkit.Mvvm: the served Sentry core
// package does the work; the SDK is started with the given options and its hub is registered as
// IHub. Only the members the program uses.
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
        /// The integration adds breadcrumbs for the toolkit's relay commands; with no such commands
        /// traced here, there is nothing to add.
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
            // The DSN the program names is the maker's service; SENTRY_DSN, where set, points the
            // SDK elsewhere (CI points it at this machine).
            if (Environment.GetEnvironmentVariable("SENTRY_DSN") is { } dsn)
                options.Dsn = dsn;
            SentrySdk.Init(options);
            builder.Services.AddSingleton<IHub>(HubAdapter.Instance);
            return builder;
        }
    }
}
