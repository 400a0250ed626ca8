/*
 * Linear interpolation for sbyte samples. The value is computed in double, clamped into a
 * configurable [minValue, maxValue] range, then narrowed back to sbyte. CalculateDifference gives
 * the base class the value gap as a double for its reverse, value-to-time mapping.
 */
using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorSignedByte : LinearInterpolatorBase
    {
        /// <summary>
        /// Clamp bounds applied to every interpolated result; they default to the full sbyte range.
        /// </summary>
        private readonly sbyte m_minValue;
        private readonly sbyte m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorSignedByte"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is -128.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 127.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorSignedByte(sbyte minValue = sbyte.MinValue, sbyte maxValue = sbyte.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            // Only a boxed sbyte passes; a boxed byte, short or int throws InvalidCastException.
            if(previous is not sbyte previousValue)
            {
                throw new InvalidCastException("previous must be of type SByte.");
            }

            if(next is not sbyte nextValue)
            {
                throw new InvalidCastException("next must be of type SByte.");
            }

            if(previousTime >= nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(previousTime), $"Must be less than {nextTime}.");
            }

            if(time < previousTime || time > nextTime)
            {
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

                // The sbyte operands are promoted to int before subtracting, so 127 − (−128) gives
                // 255 without wrapping; the int is then widened to double.
                double valuesDifference = nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                // Example: previous 10 at 0 ticks and next 13 at 2 ticks, with time 1 tick, give
                // coefficient 1.5, so the result is 10 + 1 × 1.5 = 11.5 before narrowing.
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

            // The cast to sbyte truncates toward zero, so 11.5 becomes 11 and −11.5 becomes −11.
            return (sbyte)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not sbyte valueSignedByte)
            {
                throw new InvalidCastException("value must be of type SByte.");
            }

            if(otherValue is not sbyte otherValueSignedByte)
            {
                throw new InvalidCastException("otherValue must be of type SByte.");
            }

            // Both operands are promoted to int, so the difference cannot wrap, and the int
            // converts to double on return.
            return valueSignedByte - otherValueSignedByte;
        }
    }
}
