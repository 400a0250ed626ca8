namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for applying calibrations to raw values.
    /// </summary>
    public interface ICalibrator
    {
        /// <summary>
        /// Applies <paramref name="calibrationRecord"/> to <paramref name="rawValue"/>.
        /// </summary>
        object Calibrate(object rawValue, ICalibrationRecord calibrationRecord);
    }
}
