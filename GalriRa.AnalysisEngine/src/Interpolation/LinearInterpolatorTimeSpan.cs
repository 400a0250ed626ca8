/*
 * Linear interpolation where the sampled values are themselves TimeSpans. The value line is
 * computed over tick counts, and the result is rebuilt with TimeSpan.FromTicks, with no clamping.
 * CalculateDifference returns tick gaps to the base class for its reverse, value-to-time mapping.
 */
using System;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// An interpolator that returns values along a linear relationship between the specified points.
    /// </summary>
    [UsedImplicitly]
    public class LinearInterpolatorTimeSpan : LinearInterpolatorBase, ILinearInterpolatorTimeSpan
    {
        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public override object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time)
        {
            // Only a boxed TimeSpan is accepted for either sample.
            if(previous is not TimeSpan previousTimeSpan)
            {
                throw new InvalidCastException("previous must be of type TimeSpan.");
            }

            if(next is not TimeSpan nextTimeSpan)
            {
                throw new InvalidCastException("next must be of type TimeSpan.");
            }

            // Requiring strictly increasing times keeps timeSpanRange positive for the division
            // below.
            if(previousTime >= nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(previousTime), $"Must be less than {nextTime}.");
            }

            if(time < previousTime || time > nextTime)
            {
                throw new ArgumentOutOfRangeException(nameof(time), $"Must be between {previousTime} and {nextTime}.");
            }

            var interpolated = TimeSpan.Zero;

            // When both durations are zero, TimeSpan.Zero is returned without computing.
            if(previousTimeSpan != TimeSpan.Zero || nextTimeSpan != TimeSpan.Zero)
            {
                var previousTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;
                var timeTicks = time.Ticks;

                // The long tick difference is converted to double, so the division below keeps its
                // fraction.
                double valuesDifference = nextTimeSpan.Ticks - previousTimeSpan.Ticks;
                var timeSpanRange = nextTicks - previousTicks;
                var relativeCoefficient = valuesDifference / timeSpanRange;
                var timeDifference = timeTicks - previousTicks;

                // The scaled offset is truncated to whole ticks before it is added. Example:
                // values of 1000 and 3000 ticks at times 0 and 4 ticks, with time 1 tick, give
                // coefficient 500 and a result of 1500 ticks; an offset of 500.9 would become 500.
                interpolated = TimeSpan.FromTicks(previousTimeSpan.Ticks + (long)(timeDifference * relativeCoefficient));
            }

            return interpolated;
        }

        /// <inheritdoc cref="LinearInterpolatorBase.CalculateDifference"/>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if(value is not TimeSpan valueTimeSpan)
            {
                throw new InvalidCastException("value must be of type TimeSpan.");
            }

            if(otherValue is not TimeSpan otherValueTimeSpan)
            {
                throw new InvalidCastException("otherValue must be of type TimeSpan.");
            }

            // The long tick difference converts to double on return.
            return valueTimeSpan.Ticks - otherValueTimeSpan.Ticks;
        }
    }
}
