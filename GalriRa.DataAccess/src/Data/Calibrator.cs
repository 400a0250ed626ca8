/*
 * Converts a raw sample value into the record's calibrated data type by applying value * Gain +
 * Offset. When the record is exactly the identity (gain 1, offset 0), the value is only
 * type-converted. Otherwise the data type decides how the raw value is read as a number, and the
 * linear result is clamped to the target type's bounds before being converted. Every conversion
 * step goes through PerformRawValueConversion, which logs and swallows failures, so a bad value
 * yields null rather than an exception.
 */
using System;
using System.Globalization;
using Qualefen.Data;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.DataAccess.Data
{
    public class Calibrator : ICalibrator
    {
        private readonly ILogger m_logger;



        /// <summary>
        /// Exact comparisons against these two values detect a record that would leave values
        /// unchanged.
        /// </summary>
        private const double s_identityGain = 1.0;
        private const double s_identityOffset = 0.0;

        public Calibrator(ILogger logger)
        {
            m_logger = logger.ThrowIfNull(nameof(logger));
        }
        public object Calibrate(object rawValue, ICalibrationRecord calibrationRecord)
        {
            calibrationRecord.ThrowIfNull(nameof(calibrationRecord));
            object calibratedValue = null;

            if (rawValue != null)
            {
                // The identity path never reaches the switch. String, Boolean and even unlisted
                // data types are handled by ChangeType alone here and do not throw.
                if (calibrationRecord.Gain == s_identityGain && calibrationRecord.Offset == s_identityOffset)
                {
                    var (didConvert, converted) = PerformRawValueConversion(() => Convert.ChangeType(rawValue, calibrationRecord.CalibratedDataType.ToSystemDataType(), CultureInfo.InvariantCulture));

                    if (didConvert)
                    {
                        calibratedValue = converted;
                    }
                }
                else
                {
                    switch (calibrationRecord.CalibratedDataType)
                    {
                        // 64-bit integers are first read as long or ulong; the product with Gain
                        // is still computed in double.
                        case DataType.SignedLong:
                            calibratedValue = PerformCalibration(
                                () => PerformRawValueConversion(() => Convert.ToInt64(rawValue, CultureInfo.InvariantCulture)),
                                convertedValue => (convertedValue * calibrationRecord.Gain) + calibrationRecord.Offset,
                                calibrationRecord.CalibratedDataType);
                            break;
                        case DataType.UnsignedLong:
                            calibratedValue = PerformCalibration(
                                () => PerformRawValueConversion(() => Convert.ToUInt64(rawValue, CultureInfo.InvariantCulture)),
                                convertedValue => (convertedValue * calibrationRecord.Gain) + calibrationRecord.Offset,
                                calibrationRecord.CalibratedDataType);
                            break;
                        case DataType.SignedInteger:
                        case DataType.UnsignedInteger:
                        case DataType.SignedShort:
                        case DataType.UnsignedShort:
                        case DataType.UnsignedByte:
                        case DataType.SignedByte:
                        case DataType.Single:
                        case DataType.Double:
                            // Narrower integers and floating types are read as double. For
                            // example, SignedByte with gain 2, offset 10 and raw 100 gives 210,
                            // which is clamped to the upper bound returned for that type before
                            // being converted back.
                            calibratedValue = PerformCalibration(
                                () => PerformRawValueConversion(() => Convert.ToDouble(rawValue, CultureInfo.InvariantCulture)),
                                convertedValue => (convertedValue * calibrationRecord.Gain) + calibrationRecord.Offset,
                                calibrationRecord.CalibratedDataType);
                            break;
                        // Non-numeric types pass through unchanged, and gain and offset are
                        // ignored.
                        case DataType.String:
                        case DataType.Boolean:
                            calibratedValue = rawValue;
                            break;
                        default:
                            throw new UnexpectedEnumValueException(nameof(calibrationRecord.CalibratedDataType), (int) calibrationRecord.CalibratedDataType, typeof(DataType));
                    }
                }
            }

            return calibratedValue;
        }

        /// <summary>
        /// Returns (true, result) on success. Any exception is logged and turned into (false,
        /// default), so callers must check the flag.
        /// </summary>
        private (bool didConvert, T converted) PerformRawValueConversion<T>(Func<T> conversion)
        {
            var converted = default(T);
            var didConvert = false;

            try
            {
                converted = conversion();
                didConvert = true;
            }
            catch (Exception exception)
            {
                m_logger.LogException(exception);
            }

            return (didConvert, converted);
        }
        
        private object PerformCalibration<T>(Func<(bool didConvert, T converted)> conversion, Func<T, double> normalization, DataType dataType)
        {
            object calibratedValue = null;
            var (didConvert, converted) = conversion();
            if (didConvert)
            {
                // Calculate the value that will be stored, and ensure it is clamped.
                var numericType = dataType.ToSystemDataType();
                // Clamping before ChangeType keeps an out-of-range result from overflowing when it
                // is converted to the target numeric type.
                var normalizedAsDouble = Qualefen.Data.Math.Clamp(normalization(converted), Number.GetMinValue(numericType), Number.GetMaxValue(numericType));

                // If this conversion fails, the result is null, after the failure is logged.
                var (didConvert2, converted2) = PerformRawValueConversion(() => Convert.ChangeType(normalizedAsDouble, numericType, CultureInfo.InvariantCulture));
                if (didConvert2)
                {
                    calibratedValue = converted2;
                }
            }

            return calibratedValue;
        }
    }
}
