/*
 * Common base for calibration definitions, holding the kind of calibration plus the raw and
 * calibrated numeric types; subclasses pass their fixed kind to the protected constructor and add
 * their own checks.
 */
namespace GalriRa.Mp4.v5.Telemetry
{
    public abstract class CalibrationDefinition : ICalibrationDefinition
    {
        protected CalibrationDefinition(CalibrationDefinitionType type, NumericDataType rawDataType, NumericDataType calibratedDataType)
        {
            Type = type;
            RawDataType = rawDataType;
            CalibratedDataType = calibratedDataType;
        }

        #region ICalibrationDefinition Members

        public CalibrationDefinitionType Type { get; }
        public NumericDataType RawDataType { get; }
        public NumericDataType CalibratedDataType { get; }

        #endregion
    }
}
