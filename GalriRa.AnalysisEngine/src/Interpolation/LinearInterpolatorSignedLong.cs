using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorSignedLong : LinearInterpolatorBase
    {
        private readonly long m_minValue;
        private readonly long m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorSignedLong"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is -9.223372E+18.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 9.223372E+18.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorSignedLong(long minValue = long.MinValue, long maxValue = long.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            if(previous is not long previousValue)
            {
                throw new InvalidCastException("previous must be of type Int64.");
            }

            if(next is not long nextValue)
            {
                throw new InvalidCastException("next must be of type Int64.");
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

                // The subtraction is done in double, after widening, so it cannot wrap.
                double valuesDifference = (double)nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                interpolated = previousValue + (timeDifference * relativeCoefficient);
            }

            // Large long bounds are not exactly representable as doubles, so these comparisons
            // happen at double precision.
            if(interpolated > m_maxValue)
            {
                interpolated = m_maxValue;
            }
            else if(interpolated < m_minValue)
            {
                interpolated = m_minValue;
            }

            // The cast truncates toward zero rather than rounding.
            return (long)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not long valueSignedLong)
            {
                throw new InvalidCastException("value must be of type Int64.");
            }

            if(otherValue is not long otherValueSignedLong)
            {
                throw new InvalidCastException("otherValue must be of type Int64.");
            }

            return (double)valueSignedLong - otherValueSignedLong;
        }
    }
}
