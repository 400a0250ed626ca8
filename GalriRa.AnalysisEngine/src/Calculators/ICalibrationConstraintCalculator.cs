/*
 * Returns a channel's minimum and maximum in a given unit; either may be null.
 */
using GalriRa.AnalysisEngine.Data;
using JetBrains.Annotations;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Calculators
{
    public interface ICalibrationConstraintCalculator
    {
        (double? siMinimum, double? siMaximum) Calculate(string channelTag, UnitTag unitTag);
    }
}
