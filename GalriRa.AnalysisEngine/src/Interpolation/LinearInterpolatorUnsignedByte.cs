/*
 * Linear interpolation for byte samples. The value is computed in double, clamped into a
 * configurable [minValue, maxValue] range, then narrowed back to byte. CalculateDifference gives
 * the base class the value gap as a double for its reverse, value-to-time mapping.
 */
using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorUnsignedByte : LinearInterpolatorBase
    {
        /// <summary>
        /// Clamp bounds applied to every interpolated result; they default to 0 and 255.
        /// </summary>
        private readonly byte m_minValue;
        private readonly byte m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorUnsignedByte"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is 0.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 255.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorUnsignedByte(byte minValue = byte.MinValue, byte maxValue = byte.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            // Only a boxed byte passes; a boxed sbyte or int throws InvalidCastException.
            if(previous is not byte previousValue)
            {
                throw new InvalidCastException("previous must be of type Byte.");
            }

            if(next is not byte nextValue)
            {
                throw new InvalidCastException("next must be of type Byte.");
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

                // The byte operands are promoted to int before subtracting, so 0 − 255 gives −255
                // rather than wrapping; a falling line keeps its negative slope.
                double valuesDifference = nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                // Example: previous 200 at 0 ticks and next 100 at 4 ticks, with time 3 ticks,
                // give coefficient −25, so the result is 200 + 3 × (−25) = 125.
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

            // The cast to byte truncates toward zero, so 125.9 becomes 125.
            return (byte)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not byte valueUnsignedByte)
            {
                throw new InvalidCastException("value must be of type Byte.");
            }

            if(otherValue is not byte otherValueUnsignedByte)
            {
                throw new InvalidCastException("otherValue must be of type Byte.");
            }

            // Both operands are promoted to int, so a smaller value minus a larger one stays
            // negative, and the int converts to double on return.
            return valueUnsignedByte - otherValueUnsignedByte;
        }
    }
}
