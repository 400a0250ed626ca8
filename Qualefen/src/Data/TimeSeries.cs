/*
 * Pairs a time range with a sequence of timestamped measurements and gives the pair equality and
 * hashing. Two series count as equal only when they hold the very same range object and the very
 * same measurement sequence object.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Data
{
    public class TimeSeries<TMeasurement> : IEquatable<TimeSeries<TMeasurement>> ,ITimeSeries<TMeasurement>
    {
        [Obsolete("This class should be instantiated via AutoFac.")]
        public TimeSeries(ITimeRange timeRange, IEnumerable<(TimeSpan Time, TMeasurement Measurement)> measurements)
        {
            Range = timeRange ?? throw new ArgumentNullException(nameof(timeRange));
            // The sequence is stored as given and is not enumerated here.
            Measurements = measurements ?? throw new ArgumentNullException(nameof(measurements));
        }


        public IEnumerable<(TimeSpan timestamp, TMeasurement measurement)> Measurements { get; }

        public ITimeRange Range { get; }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TimeSeries<TMeasurement>);
        }

        /// <summary>
        /// The range is compared through ITimeRange and the measurements through IEnumerable, so ==
        /// compares references here, not TimeRange's value equality. Two series built from equal
        /// but separate TimeRange instances are therefore unequal.
        /// </summary>
        public bool Equals(TimeSeries<TMeasurement> other)
        {
            // If parameter is null, return false.
            if (Object.ReferenceEquals(other, null)) return false;

            // Optimization for a common success case.
            if (Object.ReferenceEquals(other, this)) return true;

            // Return true if the fields match.
            return other.Range == this.Range && other.Measurements == this.Measurements;
        }

        public override int GetHashCode()
        {
            return this.Range.GetHashCode() ^ this.Measurements.GetHashCode();

        }
    }
}
