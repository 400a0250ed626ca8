using System;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the calibration applied to raw values.
    /// </summary>
    public interface ICalibrationRecord
    {
        /// <summary>
        /// Gets the gain.
        /// </summary>
        double Gain { get; }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        double Offset { get; }

        /// <summary>
        /// Gets the <see cref="DataType"/> of the calibrated value.
        /// </summary>
        DataType CalibratedDataType { get; }

        /// <summary>
        /// Gets the <see cref="Tags.Schema.UnitTag"/> of the calibrated value.
        /// </summary>
        UnitTag UnitTag { get; }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        IConvertible Min { get; }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        IConvertible Max { get; }
    }
}
