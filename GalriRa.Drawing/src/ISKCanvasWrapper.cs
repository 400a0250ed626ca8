namespace GalriRa.Drawing
{
	/// <summary>
	/// Canvas that wraps an engine canvas, as made by <see cref="CanvasFactory"/> and
	/// <see cref="CanvasFromSKCanvasFactory"/>.
	/// </summary>
	public interface ISKCanvasWrapper : ICanvas
	{
	}
}
