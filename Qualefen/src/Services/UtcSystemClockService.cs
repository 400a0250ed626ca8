using System;
using Qualefen.Providers;

namespace Qualefen.Services
{
    /// <summary>Represents a clock provider that provides the current date and time as <see cref="DateTimeKind.Utc"/> time.</summary>
    [Obsolete("Use Qualefen.Providers.IDateTimeProvider instead.")]
    public class UtcSystemClockService
        : IClockService
    {
        /// <summary>
        /// The value is always UTC, never local time.
        /// </summary>
        public DateTime Now => DateTime.UtcNow;
    }
}
