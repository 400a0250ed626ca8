/*
 * No-op diagnostics service: TrackEvent accepts any name and properties, including null, and
 * discards them.
 */
namespace GalriRa.Apps.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Services;

    [ExcludeFromCodeCoverage]
    [Obsolete("AppCenter will be obsolete on 31/03/2025.")]
    public sealed class AppDiagnosticsServiceStub: IAppDiagnosticsService
    {
        public void TrackEvent(string name, IReadOnlyDictionary<string, string>? properties = null)
        {
        }
    }
}
