using System;

namespace Qualefen.Data
{
    /// <summary>
    /// A reusable time range object.
    /// </summary>
    public class TimeRange : ITimeRange, IEquatable<TimeRange>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeRange"/> class.
        /// </summary>
        /// <param name="start">The start of this range in test time.</param>
        /// <param name="end">The end of the range.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="start"/> or <paramref name="end"/> are invalid.</exception>
        public TimeRange(TimeSpan start, TimeSpan end)
        {
            // Equal start and end are allowed, giving a zero-length range; only an end before the
            // start is rejected.
            if (end < start)
            {
                throw new ArgumentOutOfRangeException(nameof(end), $"Must be at least {start}.");
            }

            // The bounds never change after construction, so the duration can be computed once
            // here instead of on each read.
            this.Start = start;
            this.End = end;
            // For example, a start of 2 s and an end of 5 s give a duration of 3 s.
            this.Duration = end - start;
        }

        /// <summary>
        /// Gets the start of this range in relative time.
        /// </summary>
        public TimeSpan Start { get; }

        /// <summary>
        /// Gets the end of this range in relative time.
        /// </summary>
        public TimeSpan End { get; }

        /// <summary>
        /// Gets the duration of this range.
        /// </summary>
        public TimeSpan Duration { get; }

        /// <summary>
        /// Determines whether <paramref name="time"/> is within this range.
        /// </summary>
        /// <param name="time">The relative time to test.</param>
        /// <returns><see langword="true"/> <see langword="if"/> <paramref name="time"/> is within this range, otherwise <see langword="false"/>.</returns>
        public bool IsWithinRange(TimeSpan time) => time >= this.Start && time <= this.End;

        /// <inheritdoc/>
        public override int GetHashCode() => this.Start.GetHashCode() ^ this.End.GetHashCode();

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is TimeRange range && this.Equals(range);

        /// <inheritdoc/>
        public bool Equals(TimeRange other) => (object)other != null && this.Start == other.Start && this.End == other.End;

        /// <summary>
        /// Determines whether one <see cref="TimeRange"/> is equivalent to another.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><see langword="true"/> if both objects are equal, otherwise <see langword="false"/>.</returns>
        public static bool operator ==(TimeRange left, TimeRange right) =>
            ((object)left == null && (object)right == null) || ((object)left != null && left.Equals(right));

        /// <summary>
        /// Determines whether one <see cref="TimeRange"/> is not equivalent to another.
        /// </summary>
        /// <param name="left">The first instance.</param>
        /// <param name="right">The second instance.</param>
        /// <returns><see langword="true"/> if both objects are not equal, otherwise <see langword="false"/>.</returns>
        public static bool operator !=(TimeRange left, TimeRange right) => !(left == right);
    }
}
