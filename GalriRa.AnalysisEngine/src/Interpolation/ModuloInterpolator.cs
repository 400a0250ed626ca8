namespace GalriRa.AnalysisEngine.Interpolation
{
    using System;

    /// <summary>
    /// Performs linear interpolation between two values, expecting wrapping values. E.g. 360 and 0 degrees of a compass heading.
    /// </summary>
    public partial class ModuloInterpolator : IModuloInterpolator
    {
        /// <summary>
        /// The minimum value in the requested range.
        /// </summary>
        private readonly double m_min;

        /// <summary>
        /// The maximum value in the requested range.
        /// </summary>
        private readonly double m_max;

        /// <summary>
        /// Half of the range value.
        /// </summary>
        private readonly double m_halfCircle;

        /// <summary>
        /// The range value.
        /// </summary>
        private readonly double m_circle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuloInterpolator"/> class.
        /// </summary>
        /// <param name="minimumValue">The minimum allowed value for an interpolated result.</param>
        /// <param name="maximumValue">The maximum allowed value for an interpolated result.</param>
        public ModuloInterpolator(double minimumValue, double maximumValue)
        {
            // A zero or negative span would give a zero or negative circle and break the modulo
            // arithmetic below.
            if (minimumValue >= maximumValue)
            {
                throw new ArgumentOutOfRangeException(nameof(minimumValue), "Must be less than maximumValue.");
            }

            m_min = minimumValue;
            m_max = maximumValue;

            m_circle = m_max - m_min;
            m_halfCircle = m_circle / 2;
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
        public object Interpolate(
            object previous,
            object next,
            TimeSpan previousTime,
            TimeSpan nextTime,
            TimeSpan time)
        {
            /*
             * The ModuloInterpolator is a general purpose interpolator for modular/wrapping values.
             * e.g. Angles like Pitch, Roll, Heading and Yaw typically have wrapping values (0 .. 360 degrees)
             */

            var interpTime = (double)(time - previousTime).Ticks / (double)(nextTime - previousTime).Ticks;

            // The remainder operator keeps the dividend's sign, so adding the circle and applying
            // modulo again maps negatives into [min, max); e.g. with 0..360, -30 becomes 330.
            var prevMod = (((((double)previous - m_min) % m_circle) + m_circle) % m_circle) + m_min;
            var nextMod = (((((double)next - m_min) % m_circle) + m_circle) % m_circle) + m_min;

            double interpVal;
            // A gap above half the circle means the shorter path crosses the wrap point, e.g. 350
            // to 10 is 20 degrees, not 340.
            if (Math.Abs(prevMod - nextMod) > m_halfCircle)
            {
                if (prevMod > nextMod)
                {
                    // Lifting next by one circle makes it continue upward, e.g. 350 to 10 becomes
                    // 350 to 370, so the midpoint is 360.
                    interpVal = prevMod + (interpTime * ((nextMod + m_circle) - prevMod));
                }
                else
                {
                    // Lifting previous by one circle makes the path run downward from it, e.g. 10
                    // to 350 becomes 370 to 350.
                    interpVal = prevMod + m_circle + (interpTime * (nextMod - (prevMod + m_circle)));
                }
            }
            else
            {
                interpVal = prevMod + (interpTime * (nextMod - prevMod));
            }

            // Brings values lifted past max back into range, e.g. 360 becomes 0 with a 0..360
            // range.
            interpVal = ((interpVal - m_min) % m_circle) + m_min;
            return interpVal;
        }
    }
}
