/*
 * Resize quality levels; the obsolete Default aliases VeryLow, which is Resize's default.
 */
using System;

namespace GalriRa.Drawing
{
    public enum ResizeQuality
    {
        VeryLow,
        [Obsolete("Use VeryLow instead.")]
        Default = VeryLow,
        Low,
        Medium,
        High
    }
}
