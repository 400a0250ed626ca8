using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// Interpolates in both directions: a value from a time, and a time from a value.
    /// </summary>
    public interface IInterpolator
    {
        /// <summary>
        /// Gets the interpolated value using the supplied data.
        /// </summary>
        /// <param name="previous">The value at the earliest time.</param>
        /// <param name="next">The value at the latest time.</param>
        /// <param name="previousTime">The earliest time.</param>
        /// <param name="nextTime">The latest time.</param>
        /// <param name="time">The time for which the interpolated value is requested.</param>
        object Interpolate(object previous, object next, TimeSpan previousTime, TimeSpan nextTime, TimeSpan time);

        /// <summary>
        /// Gets the interpolated time using the supplied data.
        /// </summary>
        /// <param name="previousTime">The time of the earliest previous measurement to use.</param>
        /// <param name="nextTime">The time of the latest next measurement to use.</param>
        /// <param name="previous">The value of the earliest previous measurement to use.</param>
        /// <param name="next">The value of the latest next measurement to use.</param>
        /// <param name="current">The value for which the interpolated time is desired.</param>
        TimeSpan Interpolate(TimeSpan previousTime, TimeSpan nextTime, [NotNull]object previous, [NotNull]object next, [NotNull]object current);
    }
}
