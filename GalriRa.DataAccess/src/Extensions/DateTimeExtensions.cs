/*
 * Converts a time to local time, then drops the sub-second part and the Kind: 10:15:30.750 UTC at
 * UTC+2 becomes 12:15:30 Unspecified.
 */
namespace GalriRa.DataAccess.Extensions
{
    using System;

    public static class DateTimeExtensions
    {
        public static DateTime ConvertToDefaultLocalCreatedTime(this DateTime dateTime)
        {
            var localTime = dateTime.ToLocalTime();

            return new DateTime(localTime.Year, localTime.Month, localTime.Day, localTime.Hour, localTime.Minute, localTime.Second, DateTimeKind.Unspecified);
        }
    }
}
