using System;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// Base class for an interpolator that returns values along a linear relationship.
    /// </summary>
    public abstract class LinearInterpolatorBase : IInterpolator
    {
        /// <inheritdoc cref="IInterpolator.Interpolate(object,object,TimeSpan,TimeSpan,TimeSpan)"/>
        public abstract object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time);

        /// <summary>
        /// Finds the difference between the two values as a <see cref="double"/>.
        /// </summary>
        /// <param name="value">The first value to compare.</param>
        /// <param name="otherValue">The second value to compare.</param>
        /// <returns>The difference between the two values as a <see cref="double"/>.</returns>
        protected abstract double CalculateDifference(object value, object otherValue);

        /// <summary>
        /// Orders the two endpoints first, so the check works whether the values rise or fall
        /// between them.
        /// </summary>
        private static void ThrowWhenNotWithinRange(object value, object previousValue, object nextValue)
        {
            object minimumValue, maximumValue;

            if(Number.LessThan(previousValue, nextValue))
            {
                minimumValue = previousValue;
                maximumValue = nextValue;
            }
            else
            {
                minimumValue = nextValue;
                maximumValue = previousValue;
            }

            if(Number.LessThan(value, minimumValue) || Number.GreaterThan(value, maximumValue))
            {
                throw new ArgumentOutOfRangeException(nameof(value), $"Must be between {minimumValue} and {maximumValue}.");
            }
        }

        /// <inheritdoc cref="IInterpolator.Interpolate(TimeSpan,TimeSpan,object,object,object)"/>
        public TimeSpan Interpolate(TimeSpan previousTime, TimeSpan nextTime, object previous, object next, object current)
        {
            // Equal endpoints would give a zero value difference, and the divisor below would be
            // zero.
            if(Number.Equal(previous, next))
            {
                throw new ArgumentOutOfRangeException(nameof(previous), $"Must not equal {next}.");
            }

            ThrowWhenNotWithinRange(current, previous, next);

            var interpolated = TimeSpan.Zero;

            // When both times are zero the result stays zero without any calculation.
            if(previousTime != TimeSpan.Zero || nextTime != TimeSpan.Zero)
            {
                var previousTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;

                var timeSpanRange = nextTicks - previousTicks;
                var valuesDifference = CalculateDifference(next, previous);
                // Ticks per unit of value. For example, times 0 and 100 ticks with values 10 and
                // 20 give 10 ticks per unit, so a current value of 15 maps to 0 + 5 × 10 = 50
                // ticks.
                var relativeCoefficient = timeSpanRange / valuesDifference;
                var valuesDifference2 = CalculateDifference(current, previous);

                interpolated = TimeSpan.FromTicks((long)(previousTicks + (valuesDifference2 * relativeCoefficient)));
            }

            return interpolated;
        }
    }
}
