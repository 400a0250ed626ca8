using System;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// A CalibrationRecord contains the information required to convert a raw channel <see cref="IAperiodicSample{T}">sample</see> value to a calibrated value.
    /// The record should be cachable on a per channel, given the raw sample data type will be static.
    /// </summary>
    /// <exception cref="NotSupportedException">The given <paramref name="calibratedDataType"/> does not reference a <see cref="DataTypeExtensions.IsNumeric"/>.</exception>
    /// <exception cref="ArgumentException">The <paramref name="minimum"/> is greater than the <paramref name="maximum"/></exception>
    public class CalibrationRecord : ICalibrationRecord
    {
        /// <summary>
        /// Limits that cannot be represented in the calibrated type become null, which means
        /// unbounded.
        /// </summary>
        public CalibrationRecord(double gain, double offset, DataType calibratedDataType, UnitTag unitTag, double? minimum = null, double? maximum = null)
        {
            if (!calibratedDataType.IsNumeric())
            {
                throw new NotSupportedException($"{calibratedDataType} is not a numeric type.");
            }

            if (minimum.HasValue && maximum.HasValue && (minimum.Value > maximum.Value))
            {
                throw new ArgumentException("minimum and maximum must be in order.");
            }

            Gain = gain;
            Offset = offset;
            CalibratedDataType = calibratedDataType;
            UnitTag = unitTag;
            Min = ConvertExtremumToType(calibratedDataType, minimum);
            Max = ConvertExtremumToType(calibratedDataType, maximum);
        }

        public double Gain { get; }

        public double Offset { get; }

        public DataType CalibratedDataType { get; }

        public UnitTag UnitTag { get; }

        public IConvertible Min { get; }

        public IConvertible Max { get; }

        /// <summary>
        /// Returns null on overflow, or when a float or double conversion turns infinite. For
        /// example, 1e40 as Float becomes infinity and is dropped.
        /// </summary>
        private static IConvertible ConvertExtremumToType(DataType calibratedDataType, double? extremum)
        {
            IConvertible convertedExtremum = null;
            double target;
            if (extremum.HasValue)
            {
                target = extremum.Value;
            }
            else
            {
                return null;
            }

            try
            {
                convertedExtremum = calibratedDataType.Of(target);

                switch (calibratedDataType)
                {
                    case DataType.Single:
                        if (float.IsInfinity((float)convertedExtremum))
                        {
                            convertedExtremum = null;   
                        }
                        break;
                    case DataType.Double:
                        if (double.IsInfinity((double)convertedExtremum))
                        {
                            convertedExtremum = null;   
                        }
                        break;
                }
            }
            catch (OverflowException)
            {
                convertedExtremum = null;
            }

            return convertedExtremum;
        }
    }
}
