/*
 * Obsolete contract for tracking a named event with optional read-only string properties.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Apps.Services
{
    [Obsolete("AppCenter will be obsolete on 31/03/2025.")]
    public interface IAppDiagnosticsService
    {
        void TrackEvent(string name, IReadOnlyDictionary<string, string> properties = null);
    }
}
