using System;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Only the UnixEpoch value is defined here; it is in UTC.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Gets Unix Time start.
        /// </summary>
        /// <remarks>
        /// Unix time is defined as number of seconds that have elapsed since
        /// 00:00:00 Coordinated Universal Time(UTC), Thursday, 1 January 1970, minus the number of leap seconds that have taken place since then.
        /// </remarks>
        internal static DateTime UnixEpoch { get; } = new DateTime(year: 1970, 1, 1, 0, 0, 0, kind: DateTimeKind.Utc);
    }
}
