using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorUnsignedLong : LinearInterpolatorBase
    {
        /// <summary>
        /// Only a lower bound is stored and applied to results.
        /// </summary>
        private readonly ulong m_minValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorUnsignedLong"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is 0.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorUnsignedLong(ulong minValue = ulong.MinValue)
        {
            m_minValue = minValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            if(previous is not ulong previousValue)
            {
                throw new InvalidCastException("previous must be of type UInt64.");
            }

            if(next is not ulong nextValue)
            {
                throw new InvalidCastException("next must be of type UInt64.");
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

            if(previousValue != 0 || nextValue != 0)
            {
                var previousTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;
                var timeTicks = time.Ticks;

                // Both values are cast to double before subtracting, so the difference keeps its sign
                // across the full UInt64 range.
                var valuesDifference = (double)nextValue - (double)previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = (double)valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                interpolated = (double)previousValue + (timeDifference * relativeCoefficient);
            }

            // The lower bound is compared as a double.
            if(interpolated < (double)m_minValue)
            {
                interpolated = (double)m_minValue;
            }

            // The cast truncates toward zero rather than rounding.
            return (ulong)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not ulong valueUnsignedLong)
            {
                throw new InvalidCastException("value must be of type UInt64.");
            }

            if(otherValue is not ulong otherValueUnsignedLong)
            {
                throw new InvalidCastException("otherValue must be of type UInt64.");
            }

            // Widening to double before subtracting keeps the sign of the difference.
            return (double)valueUnsignedLong - otherValueUnsignedLong;
        }
    }
}
