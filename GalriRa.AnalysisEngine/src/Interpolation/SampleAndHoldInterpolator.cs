namespace GalriRa.AnalysisEngine.Interpolation
{
    using System;
    using Qualefen.Data;

    /// <summary>
    /// Class representing a sample and hold that implements <see cref="ISampleAndHoldInterpolator"/>.
    /// </summary>
    public class SampleAndHoldInterpolator : ISampleAndHoldInterpolator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SampleAndHoldInterpolator"/> class.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public SampleAndHoldInterpolator()
        {
        }

        /// <summary>
        /// Interpolates from previous point to next point at the provided time.
        /// </summary>
        /// <param name="previous">The previous point value.</param>
        /// <param name="next">The next point value.</param>
        /// <param name="previousTime">The previous point time.</param>
        /// <param name="nextTime">The next point time.</param>
        /// <param name="time">The target time.</param>
        /// <returns>Interpolated value.</returns>
        public object Interpolate(
            object previous,
            object next,
            TimeSpan previousTime,
            TimeSpan nextTime,
            TimeSpan time)
        {
            // The previous value is held until the target time reaches the next sample time.
            return time >= nextTime ? next : previous;
        }

        /// <summary>
        /// Interpolates from previous point to next point at the provided time.
        /// </summary>
        /// <param name="previousTime">The previous point time.</param>
        /// <param name="nextTime">The next point time.</param>
        /// <param name="previous">The previous point value.</param>
        /// <param name="next">The next point value.</param>
        /// <param name="current">The target time.</param>
        /// <returns><see cref="TimeSpan"/> new time.</returns>
        public TimeSpan Interpolate(TimeSpan previousTime, TimeSpan nextTime, object previous, object next, object current)
        {
            // The time of the previous sample is kept while current is below next, and the next
            // time is used once current reaches next.
            return Number.LessThan(current, next) ? previousTime : nextTime;
        }
    }
}
