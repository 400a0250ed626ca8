using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points that truncates to a range.
    /// </summary>
    public class LinearInterpolatorFloat : LinearInterpolatorBase
    {
        private readonly float m_minValue;
        private readonly float m_maxValue;

        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorFloat"/> class.
        /// </summary>
        /// <param name="minValue">
        /// The minimum allowable value of the parent column's type.
        ///
        /// Default is -3.4028235E+38.
        /// </param>
        /// <param name="maxValue">
        /// The maximum allowable value of the parent column's type.
        ///
        /// Default is 3.4028235E+38.
        /// </param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorFloat(float minValue = float.MinValue, float maxValue = float.MaxValue)
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            if(previous is not float previousValue)
            {
                throw new InvalidCastException("previous must be of type Single.");
            }

            if(next is not float nextValue)
            {
                throw new InvalidCastException("next must be of type Single.");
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

                // Float subtraction before widening to double, so the difference keeps float
                // precision.
                double valuesDifference = nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                interpolated = previousValue + (timeDifference * relativeCoefficient);
            }

            // The result is clamped to the configured range before the narrowing cast, so the cast
            // never sees a value outside that range.
            if(interpolated > m_maxValue)
            {
                interpolated = m_maxValue;
            }
            else if(interpolated < m_minValue)
            {
                interpolated = m_minValue;
            }

            // The final cast narrows the double result back to float precision.
            return (float)interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not float valueFloat)
            {
                throw new InvalidCastException("value must be of type Single.");
            }

            if(otherValue is not float otherValueFloat)
            {
                throw new InvalidCastException("otherValue must be of type Single.");
            }

            return valueFloat - otherValueFloat;
        }
    }
}
