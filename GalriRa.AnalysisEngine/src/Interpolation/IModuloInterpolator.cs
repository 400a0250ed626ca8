namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// Interpolates values that wrap around between a minimum and a maximum, such as angles.
    /// </summary>
    public interface IModuloInterpolator : IInterpolator
    {
    }
}
