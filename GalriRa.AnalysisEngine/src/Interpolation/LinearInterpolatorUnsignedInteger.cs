/*
 * Linear interpolation for uint samples. The value is computed in double, clamped into a
 * configurable [minValue, maxValue] range, then narrowed back to uint. CalculateDifference gives
 * the base class the value gap as a double for its reverse, value-to-time mapping.
 */
using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorUnsignedInteger : LinearInterpolatorBase
    {
        /// <summary>
        /// Clamp bounds applied to every interpolated result; they default to 0 and 4294967295.
        /// </summary>
        private readonly uint m_minValue;
        private readonly uint m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorUnsignedInteger"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is 0.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 4294967295.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorUnsignedInteger(uint minValue = uint.MinValue, uint maxValue = uint.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            // Only a boxed uint passes; a boxed int or ulong throws InvalidCastException.
            if(previous is not uint previousValue)
            {
                throw new InvalidCastException("previous must be of type UInt32.");
            }

            if(next is not uint nextValue)
            {
                throw new InvalidCastException("next must be of type UInt32.");
            }

            if(previousTime >= nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(previousTime), $"Must be less than {nextTime}.");
            }

            // Both ends are inclusive, so time may equal previousTime or nextTime.
            if(time < previousTime || time > nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {previousTime} and {nextTime}.");
            }

            var interpolated = 0d;

            // Two zero samples give 0 without computing, but the clamp below still runs, so a
            // minValue above zero lifts the result to minValue.
            if(previousValue != 0 || nextValue != 0)
            {
                var previousTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;
                var timeTicks = time.Ticks;

                // Casting nextValue to double first keeps the subtraction out of uint arithmetic,
                // where 0 − 1 would wrap to 4294967295; in double it is −1.
                double valuesDifference = (double)nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                // Example: previous 4000000000 at 0 ticks and next 0 at 2 ticks, with time 1 tick,
                // give coefficient −2000000000, so the result is 2000000000; previousValue widens
                // to double for the addition.
                interpolated = previousValue + (timeDifference * relativeCoefficient);
            }

            // The upper bound is tested first; a result above maxValue is never compared against
            // minValue.
            if(interpolated > m_maxValue)
            {
                interpolated = m_maxValue;
            }
            else if(interpolated < m_minValue)
            {
                interpolated = m_minValue;
            }

            // The cast to uint truncates toward zero, so 7.9 becomes 7.
            return (uint)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not uint valueUnsignedInteger)
            {
                throw new InvalidCastException("value must be of type UInt32.");
            }

            if(otherValue is not uint otherValueUnsignedInteger)
            {
                throw new InvalidCastException("otherValue must be of type UInt32.");
            }

            // The first operand is cast to double before subtracting, so a smaller value minus a
            // larger one gives a negative double instead of a wrapped uint.
            return (double)valueUnsignedInteger - otherValueUnsignedInteger;
        }
    }
}
