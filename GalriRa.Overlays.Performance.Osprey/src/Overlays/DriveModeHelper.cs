/*
 * Maps a raw numeric channel value onto a DriveMode. Any value that cannot be a combination of the
 * defined flags becomes DriveMode.None.
 */
using System;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public static class DriveModeHelper
    {
        /// <summary>
        /// Exclusive upper bound: twice the enum's highest value. If the top flag is 16, this is
        /// 32, so every combination of bits up to that flag (0..31) is accepted.
        /// </summary>
        private static readonly int s_max = (((int[])Enum.GetValues(typeof(DriveMode)))[Enum.GetValues(typeof(DriveMode)).Length - 1]) << 1;

        public static DriveMode Parse(double value)
        {
            try
            {
                // Convert.ToInt32 rounds to the nearest integer. It throws OverflowException for
                // NaN and for values outside the int range.
                return Parse(Convert.ToInt32(value));
            }
            catch (OverflowException)
            {
                return DriveMode.None;
            }
        }

        public static DriveMode Parse(int value)
        {
            if (value >= 0 && value < s_max)
            {
                return (DriveMode)value;
            }
            return DriveMode.None;
        }
    }
}
