namespace Qualefen.Data
{
    /// <summary>
    ///     Describes the mode of interpolation to apply to a series of raw data between the points which the mode is sampled
    /// </summary>
    public enum InterpolationMode
    {
        /// <summary>
        ///     Do not interpolate, the value is measured at fixed intervals only
        /// </summary>
        SampleAndHold,

        /// <summary>
        ///     Interpolate between the values linearly
        /// </summary>
        Linear,

        /// <summary>
        ///     Interpolate linearly, but wrap back to zero each time the value goes above 360
        /// </summary>
        Modulo
    }
}
