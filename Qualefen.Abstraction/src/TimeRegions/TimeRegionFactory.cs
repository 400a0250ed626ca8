using Qualefen.Data;
using Qualefen.Services;
using System;

namespace Qualefen.TimeRegions
{
    /// <summary>
    /// Create a new time region instance.
    /// </summary>
    /// <param name="start">Start time.</param>
    /// <param name="end">End time.</param>
    /// <param name="type">Type of region.</param>
    /// <param name="displayName">Optional display name.</param>
    /// <returns>The created time region.</returns>
    public delegate ITimeRegion TimeRegionFactory( TimeSpan start, TimeSpan end, TimeRegionType type,
                                                   string? displayName = null );
}
