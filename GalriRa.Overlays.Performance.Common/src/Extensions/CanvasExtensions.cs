namespace GalriRa.Overlays.Performance.Common.Extensions;

/// <summary>
/// <see cref="ICanvas"/> extensions.
/// </summary>
public static class CanvasExtensions
{
	/// <summary>
	/// Translates and scales the <see cref="ICanvas"/> then gets the normalized bounds
	/// i.e. for drawing WITHIN bounds.
	/// </summary>
	/// <param name="canvas"><see cref="ICanvas"/> instance</param>
	/// <param name="offset">Total X and Y offset of geometry</param>
	/// <param name="scale">Scale to X and Y scale geometry</param>
	/// <returns>Normalized bounds of the canvas.</returns>
	public static RectangleF NormalizeBounds(this ICanvas canvas, PointF offset, float scale)
	{
		canvas.ThrowIfNull(nameof(canvas));

		// Reset the canvas back to where we expect to be.
		canvas.Translate(offset.X, offset.Y);
		// Translation comes before scaling, so the offset is in unscaled device units and is not
		// multiplied by the scale.
		canvas.Scale(scale);

		// The clip bounds are read after the transform has been applied.
		return canvas.GetDeviceClipBounds();
	}

	/// <summary>
	/// Translates and scales the <see cref="ICanvas"/> then gets the normalized bounds
	/// i.e. for drawing WITHIN bounds.
	/// </summary>
	/// <param name="canvas"><see cref="ICanvas"/> instance</param>
	/// <param name="offset">Total X and Y offset of geometry</param>
	/// <param name="scaleX">Scale to X scale geometry</param>
	/// <param name="scaleY">Scale to Y scale geometry</param>
	/// <returns>Normalized bounds of the canvas.</returns>
	public static RectangleF NormalizeBounds(this ICanvas canvas, PointF offset, float scaleX, float scaleY)
	{
		canvas.ThrowIfNull(nameof(canvas));

		// Reset the canvas back to where we expect to be.
		canvas.Translate(offset.X, offset.Y);
		// Same order as the uniform overload; X and Y can stretch independently.
		canvas.Scale(scaleX, scaleY);

		return canvas.GetDeviceClipBounds();
	}
}
