namespace GalriRa.Drawing
{
    /// <summary>
    /// The canvas that bitmaps, picture recordings and views hand out for drawing; disposing it
    /// releases the surface.
    /// </summary>
    public interface ICanvas : ICanvasBase
    {
    }
}
