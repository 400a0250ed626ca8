namespace GalriRa.Drawing
{
    /// <summary>
    /// Opaque path handle passed to canvas drawing and clipping calls.
    /// </summary>
    public interface IPath
    {
        /// <summary>
        /// Hint to the path to prepare for drawing.
        /// </summary>
        void Simplify();
    }
}
