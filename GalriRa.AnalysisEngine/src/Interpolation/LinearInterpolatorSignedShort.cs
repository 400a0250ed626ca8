/*
 * Linear interpolation for short samples. The value is computed in double, clamped into a
 * configurable [minValue, maxValue] range, then narrowed back to short. CalculateDifference gives
 * the base class the value gap as a double for its reverse, value-to-time mapping.
 */
using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorSignedShort : LinearInterpolatorBase
    {
        /// <summary>
        /// Clamp bounds applied to every interpolated result; they default to the full short range.
        /// </summary>
        private readonly short m_minValue;
        private readonly short m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorSignedShort"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is -32768.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 32767.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorSignedShort(short minValue = short.MinValue, short maxValue = short.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            // Only a boxed short passes; a boxed int or sbyte throws InvalidCastException.
            if(previous is not short previousValue)
            {
                throw new InvalidCastException("previous must be of type Int16.");
            }

            if(next is not short nextValue)
            {
                throw new InvalidCastException("next must be of type Int16.");
            }

            if(previousTime >= nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(previousTime), $"Must be less than {nextTime}.");
            }

            if(time < previousTime || time > nextTime)
            {
                // Both ends are inclusive, so time may equal previousTime or nextTime.
                throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {previousTime} and {nextTime}.");
            }

            var interpolated = 0d;

            // Two zero samples give 0 without computing, but the clamp below still runs, so a
            // range that excludes zero moves the result to a bound.
            if(previousValue != 0 || nextValue != 0)
            {
                var previousTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;
                var timeTicks = time.Ticks;

                // The short operands are promoted to int before subtracting, so 32767 − (−32768)
                // gives 65535 without wrapping; the int is then widened to double.
                double valuesDifference = nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                // Example: previous −100 at 0 ticks and next 100 at 4 ticks, with time 1 tick,
                // give coefficient 50, so the result is −100 + 1 × 50 = −50.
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

            // The cast to short truncates toward zero, so 12.7 becomes 12 and −12.7 becomes −12.
            return (short)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not short valueSignedShort)
            {
                throw new InvalidCastException("value must be of type Int16.");
            }

            if(otherValue is not short otherValueSignedShort)
            {
                throw new InvalidCastException("otherValue must be of type Int16.");
            }

            // Both operands are promoted to int, so the difference cannot wrap, and the int
            // converts to double on return.
            return valueSignedShort - otherValueSignedShort;
        }
    }
}
