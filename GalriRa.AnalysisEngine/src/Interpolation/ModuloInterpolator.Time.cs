namespace GalriRa.AnalysisEngine.Interpolation
{
    using System;

    /// <summary>
    /// The inverse interpolation of <see cref="ModuloInterpolator"/>: the time at which a wrapping value is reached.
    /// </summary>
    public partial class ModuloInterpolator
    {
        /// <summary>
        /// Finds the time between <paramref name="previousTime"/> and <paramref name="nextTime"/> at which
        /// <paramref name="current"/> is reached, going the short way round between the two wrapped values.
        /// </summary>
        public TimeSpan Interpolate(TimeSpan previousTime, TimeSpan nextTime, object previous, object next, object current)
        {
            var prevMod = Wrap((double)previous);
            var nextMod = Wrap((double)next);

            var delta = nextMod - prevMod;
            if (Math.Abs(delta) > m_halfCircle)
            {
                delta -= Math.Sign(delta) * m_circle;
            }

            if (delta == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(previous), $"Must not equal {next}.");
            }

            // The distance to the current value, measured in the direction of travel.
            var currentDelta = Wrap((double)current) - prevMod;
            currentDelta = delta > 0
                ? ((currentDelta % m_circle) + m_circle) % m_circle
                : -((((-currentDelta) % m_circle) + m_circle) % m_circle);

            var fraction = currentDelta / delta;
            if (fraction > 1)
            {
                throw new ArgumentOutOfRangeException(nameof(current), $"Must be between {previous} and {next}.");
            }

            return previousTime + TimeSpan.FromTicks((long)((nextTime - previousTime).Ticks * fraction));
        }

        private double Wrap(double value) => (((value - m_min) % m_circle) + m_circle) % m_circle + m_min;
    }
}
