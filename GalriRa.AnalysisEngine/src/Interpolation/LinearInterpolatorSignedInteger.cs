using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorSignedInteger : LinearInterpolatorBase
    {
        private readonly int m_minValue;
        private readonly int m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorSignedInteger"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is -2147483648.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 2147483647.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorSignedInteger(int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            if(previous is not int previousValue)
            {
                throw new InvalidCastException("previous must be of type Int32.");
            }

            if(next is not int nextValue)
            {
                throw new InvalidCastException("next must be of type Int32.");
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

            // Clamping to the configured bounds keeps the cast to int defined.
            if(interpolated > m_maxValue)
            {
                interpolated = m_maxValue;
            }
            else if(interpolated < m_minValue)
            {
                interpolated = m_minValue;
            }

            // The cast truncates toward zero rather than rounding.
            return (int)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not int valueSignedInteger)
            {
                throw new InvalidCastException("value must be of type Int32.");
            }

            if(otherValue is not int otherValueSignedInteger)
            {
                throw new InvalidCastException("otherValue must be of type Int32.");
            }

            return (double)valueSignedInteger - otherValueSignedInteger;
        }
    }
}
