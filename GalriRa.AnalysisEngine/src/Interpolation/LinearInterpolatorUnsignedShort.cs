namespace GalriRa.AnalysisEngine.Interpolation
{
    using System;

    /// <summary>
    /// Performs UInt16 (<see cref="ushort"/>) interpolation.
    /// </summary>
    public class LinearInterpolatorUnsignedShort : LinearInterpolatorBase
    {
        /// <summary>
        /// The <see cref="InterpolationResult.Value"/> will be no less than this value when interpolating.
        /// </summary>
        private readonly ushort m_minValue;

        /// <summary>
        /// The <see cref="InterpolationResult.Value"/> will be no greater than this value when interpolating.
        /// </summary>
        private readonly ushort m_maxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearInterpolatorUnsignedShort"/> class.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public LinearInterpolatorUnsignedShort(ushort minValue = UInt16.MinValue, ushort maxValue = UInt16.MaxValue)
            : base()
        {
            m_minValue = minValue;
            m_maxValue = maxValue;
        }

        /// <summary>
        /// Linearly interpolates between the two points.
        /// </summary>
        /// <param name="previous">The <see cref="object"/> at the start of the interpolation.</param>
        /// <param name="next">The <see cref="object"/> at the end of the interpolation.</param>
        /// <param name="previousTime">The <see cref="TimeSpan"/> at the start of the interpolation.</param>
        /// <param name="nextTime">The <see cref="TimeSpan"/> at the end of the interpolation.</param>
        /// <param name="time">The <see cref="TimeSpan"/> for the interpolation.</param>
        /// <returns>The interpolated value at the specified time.</returns>
        public override object Interpolate(
            object previous,
            object next,
            TimeSpan previousTime,
            TimeSpan nextTime,
            TimeSpan time)
        {
            // Unboxing is exact, so a boxed int or double is rejected here even when it holds a
            // value in UInt16 range.
            if (!(previous is ushort previousT))
            {
                throw new InvalidCastException($"{nameof(previous)} must be of type {nameof(UInt16)}.");
            }

            if (!(next is ushort nextT))
            {
                throw new InvalidCastException($"{nameof(next)} must be of type {nameof(UInt16)}.");
            }

            // Equal times are rejected too, which keeps the tick difference used as a divisor from
            // being zero.
            if (previousTime >= nextTime)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(previousTime),
                    $"Must be less than {nextTime}.");
            }

            // Both ends are inclusive, so time equal to previousTime or nextTime is allowed and
            // returns that sample.
            if (time < previousTime || time > nextTime)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(time),
                    $"Must be between {previousTime} and {nextTime}.");
            }

            double interpolated = 0;
            // When both samples are zero the result stays zero without the tick arithmetic, then
            // still passes through the clamp below.
            if (previousT != 0 || nextT != 0)
            {
                var prevTicks = previousTime.Ticks;
                var nextTicks = nextTime.Ticks;
                var timeTicks = time.Ticks;

                // Both operands widen to int, so a falling value gives a negative difference
                // instead of wrapping, e.g. 10 - 30 = -20.
                var dataDifference = nextT - previousT;
                var timeDifference = nextTicks - prevTicks;

                // Slope in value per tick; e.g. 100 to 200 over 1000 ticks gives 0.1, so 250 ticks
                // past the start yields 125.
                var ratio = dataDifference / (double)timeDifference;

                var scaledDifference = timeTicks - prevTicks;

                interpolated = previousT + (scaledDifference * ratio);
            }

            // Clamping to the configured bounds also keeps the value inside UInt16 range before
            // the narrowing cast below.
            if (interpolated > m_maxValue)
            {
                interpolated = m_maxValue;
            }
            else if (interpolated < m_minValue)
            {
                interpolated = m_minValue;
            }

            // The cast truncates toward zero, so 125.9 becomes 125.
            return (ushort)interpolated;
        }

        /// <summary>
        /// Calculates the difference between two <see cref="ushort"/> instances.
        /// </summary>
        /// <param name="value">The value in the comparison.</param>
        /// <param name="otherValue">The value to compare.</param>
        /// <returns>Positive for the difference when this instance is greater than otherValue.</returns>
        protected override double CalculateDifference(object value, object otherValue)
        {
            if (!(value is ushort first))
            {
                throw new InvalidCastException($"{nameof(value)} must be of type {nameof(UInt16)}.");
            }

            if (!(otherValue is ushort second))
            {
                throw new InvalidCastException($"{nameof(otherValue)} must be of type {nameof(UInt16)}.");
            }

            // Both widen to int before subtraction, so the result can be negative, e.g. 5 - 9 =
            // -4.
            return first - second;
        }
    }
}
