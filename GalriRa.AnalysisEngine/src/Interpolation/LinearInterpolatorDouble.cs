/*
 * Linear interpolation for double samples. Interpolate maps a time between two samples to the
 * value on the straight line through them. CalculateDifference supplies the value gaps that the
 * base class uses for its reverse, value-to-time mapping.
 */
using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points.
    /// </summary>
    public class LinearInterpolatorDouble : LinearInterpolatorBase
    {
        /// <summary>
        /// Initializes a new instance of a <see cref="LinearInterpolatorDouble"/> class.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorDouble()
        {
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            // Pattern matching accepts only a boxed double; a boxed float or int throws rather
            // than being widened.
            if(previous is not double previousValue)
            {
                throw new InvalidCastException("previous must be of type Double.");
            }

            if(next is not double nextValue)
            {
                throw new InvalidCastException("next must be of type Double.");
            }

            // Requiring strictly increasing times keeps timeSpanRange positive, so the division
            // below never divides by zero.
            if(previousTime >= nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(previousTime), $"Must be less than {nextTime}.");
            }

            // Both ends are inclusive: a time equal to previousTime yields previousValue, and one
            // equal to nextTime yields nextValue.
            if(time < previousTime || time > nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {previousTime} and {nextTime}.");
            }

            var interpolated = 0d;

            // When both samples are zero the line is flat at zero, so the arithmetic is skipped
            // and 0 is returned.
            if(previousValue != 0 || nextValue != 0)
            {
                var previousTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;
                var timeTicks = time.Ticks;

                var valuesDifference = nextValue - previousValue;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                // Example: previous 10 at 100 ticks and next 30 at 300 ticks, with time 200 ticks,
                // give difference 20, range 200 and coefficient 0.1; timeDifference is 100, so the
                // result is 10 + 100 × 0.1 = 20.
                interpolated = previousValue + (timeDifference * relativeCoefficient);
            }

            return interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not double valueDouble)
            {
                throw new InvalidCastException("value must be of type Double.");
            }

            if(otherValue is not double otherValueDouble)
            {
                throw new InvalidCastException("otherValue must be of type Double.");
            }

            // The base class calls this with (next, previous) and (current, previous), so the sign
            // follows the first argument minus the second.
            return valueDouble - otherValueDouble;
        }
    }
}
