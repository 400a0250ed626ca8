namespace Qualefen.Data
{
    /// <summary>
    ///     Indicates the inference type for a given measurement
    /// </summary>
    public enum MeasurementInferenceType
    {
        /// <summary>
        ///     None
        /// </summary>
        None,

        /// <summary>
        ///     Exact
        /// </summary>
        Exact,

        /// <summary>
        ///     Interpolated
        /// </summary>
        Interpolated,

        /// <summary>
        ///     Interpolated, discontinuous
        /// </summary>
        InterpolatedDiscontinuous
    }
}
