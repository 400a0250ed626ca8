/*
 * Creates a modulo interpolator for the given bounds.
 */
using System;

namespace GalriRa.AnalysisEngine.Interpolation
{
    public delegate IModuloInterpolator ModuloInterpolatorFactory(IConvertible minimumValue, IConvertible maximumValue);
}
