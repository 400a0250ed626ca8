/*
 * Adds a region type and an optional display name to a time range, and defines equality and
 * ordering for regions. Equality compares Start, End and Type and ignores DisplayName, while
 * ordering looks only at Start. So two regions with the same Start but different End compare as 0
 * yet are not equal. The operators are built on these two methods.
 */
using System;

using Qualefen.Data;

namespace Qualefen.TimeRegions
{
    public class TimeRegion : TimeRange, ITimeRegion
    {
        [Obsolete("This class should be instantiated via AutoFac.")]
        public TimeRegion(TimeSpan start, TimeSpan end, TimeRegionType type, string? displayName = null)
            : base(start, end)
        {
            Type = type;
            DisplayName = displayName;
        }

        public string? DisplayName { get; set; }

        public TimeRegionType Type { get; set; }

        /// <summary>
        /// A null other sorts before this instance, giving 1; equal Start values give 0 regardless
        /// of End or Type.
        /// </summary>
        public int CompareTo(ITimeRegion? other)
        {
            var c = 0;

            if (other is null)
            {
                c = 1;
            }
            else if (Start < other.Start)
            {
                c = -1;
            }
            else if (Start > other.Start)
            {
                c = 1;
            }

            return c;
        }

        public bool Equals(ITimeRegion? other)
        {
            return other is not null
                   && Start == other.Start
                   && End == other.End
                   && Type == other.Type;
        }

        public override bool Equals(object? obj)
        {
            // Any ITimeRegion implementation can be equal to this one, not only TimeRegion.
            return obj is ITimeRegion other && Equals(other);
        }

        public override int GetHashCode()
        {
            return 624022166 + base.GetHashCode();
        }

        #region Operators

        public static bool operator ==(TimeRegion? lhs, TimeRegion? rhs)
        {
            // Two nulls are equal; a null left side with a non-null right side is unequal.
            return lhs is null && rhs is null || lhs is not null && lhs.Equals(rhs);
        }

        public static bool operator !=(TimeRegion? lhs, TimeRegion? rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(TimeRegion? lhs, TimeRegion? rhs)
        {
            // With both sides null, < and > each return true; with exactly one null, both return
            // false.
            if (lhs is null && rhs is null) return true;
            if (lhs is null || rhs is null) return false;
            return lhs.CompareTo(rhs) < 0;
        }

        public static bool operator >(TimeRegion? lhs, TimeRegion? rhs)
        {
            if (lhs is null && rhs is null) return true;
            if (lhs is null || rhs is null) return false;
            return lhs.CompareTo(rhs) > 0;
        }

        public static bool operator <=(TimeRegion? lhs, TimeRegion? rhs)
        {
            // Example: regions with Start 1s and Ends 2s and 3s give CompareTo 0 and Equals false,
            // so <= returns false for them.
            return lhs < rhs || lhs == rhs;
        }

        public static bool operator >=(TimeRegion? lhs, TimeRegion? rhs)
        {
            return lhs > rhs || lhs == rhs;
        }

        #endregion
    }
}
