/*
 * Chooses an interpolator from the mode, data type and value bounds.
 */
using System;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Interpolation
{
    public interface IInterpolatorSelector
    {
        IInterpolator Select(InterpolationMode interpolationMode, DataType dataType, IConvertible minimumValue, IConvertible maximumValue);
    }
}
