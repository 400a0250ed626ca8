/*
 * Chooses a leap-second offset for an outing from its creation time by comparing against three
 * fixed UTC thresholds. The result is zero, one, two or three units of
 * Constants.OneHundredNanoSecondPeriodsInSecond.
 */
using GalriRa.DataAccess.Documents;
using System;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly
{
    public class GpsLeapSecondOffsetCalculator : IGpsLeapSecondOffsetCalculator
    {
        private static readonly DateTime s_firstLeapSecond
            = new DateTime(2012, 6, 30, 11, 59, 59, DateTimeKind.Utc);

        private static readonly long s_firstLeapSecondOffset
            = Constants.OneHundredNanoSecondPeriodsInSecond;

        private static readonly DateTime s_secondLeapSecond
            = new DateTime(2015, 6, 30, 11, 59, 59, DateTimeKind.Utc);

        private static readonly long s_secondLeapSecondOffset
            = Constants.OneHundredNanoSecondPeriodsInSecond * 2;

        private static readonly DateTime s_thirdLeapSecond
            = new DateTime(2016, 12, 31, 11, 59, 59, DateTimeKind.Utc);

        private static readonly long s_thirdLeapSecondOffset
            = Constants.OneHundredNanoSecondPeriodsInSecond * 3;

        public TimeSpan CalculateOffset(IOuting outing)
        {
            if (outing == null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            var leapSecondOffset = 0L;
            var createdDate = outing.CreatedTime;

            // Thresholds are tested newest first, so the first match wins. A time at or after the
            // third threshold gets three units, one between the second and third gets two, one
            // between the first and second gets one, and anything earlier keeps zero. Comparisons
            // are inclusive, so a time exactly on a threshold takes that threshold's offset.
            if (createdDate >= s_thirdLeapSecond)
            {
                leapSecondOffset = s_thirdLeapSecondOffset;
            }
            else if (createdDate >= s_secondLeapSecond)
            {
                leapSecondOffset = s_secondLeapSecondOffset;
            }
            else if (createdDate >= s_firstLeapSecond)
            {
                leapSecondOffset = s_firstLeapSecondOffset;
            }

            // TimeSpan.FromTicks reads the long as 100-nanosecond ticks, which is the unit the
            // offsets above are expressed in.
            return TimeSpan.FromTicks(leapSecondOffset);
        }
    }
}
