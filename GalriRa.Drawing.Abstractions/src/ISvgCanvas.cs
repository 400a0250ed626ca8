namespace GalriRa.Drawing
{
    /// <summary>
    /// A canvas whose drawing is written as SVG to the stream it was created with; the output is
    /// complete once the canvas is disposed.
    /// </summary>
    public interface ISvgCanvas : ICanvasBase
    {
    }
}
