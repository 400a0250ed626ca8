namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// Interpolates by holding the previous sample's value until the next sample.
    /// </summary>
    public interface ISampleAndHoldInterpolator : IInterpolator
    {
    }
}
