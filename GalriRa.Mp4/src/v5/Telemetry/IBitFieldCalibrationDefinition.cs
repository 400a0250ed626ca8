/*
 * Calibration definition whose content is an ordered list of bit fields.
 */
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitFieldCalibrationDefinition : ICalibrationDefinition
{
    IReadOnlyList<IBitField> BitFields { get; }
}
