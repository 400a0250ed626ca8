using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Factory for creating <see cref="ICalibrationRecord"/>s with a unit.
    /// </summary>
    public delegate ICalibrationRecord CalibrationRecordFactoryWithUnit(double gain, double offset, DataType calibratedDataType, UnitTag unitTag, double? minimum = null, double? maximum = null);
}
