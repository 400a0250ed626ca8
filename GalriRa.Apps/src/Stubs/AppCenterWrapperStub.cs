/*
 * No-op implementation of the wrapper interface. Enabling, starting and event tracking all return
 * without doing anything.
 */
namespace GalriRa.Apps.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using Logging;

    [ExcludeFromCodeCoverage]
    [Obsolete("AppCenter will be obsolete on 31/03/2025.")]
    public sealed class AppCenterWrapperStub : IAppCenterWrapper
    {
        public void SetEnabled(bool enabled)
        {
        }

        public Task SetEnabledAsync(bool enabled)
        {
            // Returns an already completed task, so awaiting callers continue at once.
            return Task.CompletedTask;
        }

        public void Start(string appSecret, bool trackAnalytics = true, bool trackCrashes = true)
        {
        }

        public void TrackEvent(string name, IDictionary<string, string>? properties = null)
        {
        }
    }
}
