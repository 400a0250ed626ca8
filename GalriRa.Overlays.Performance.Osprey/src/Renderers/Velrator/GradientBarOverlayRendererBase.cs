namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator;

/// <summary>
/// Base renderer for the overlays:
/// <list type="bullet">
/// <item><see cref="IMustangAccelerationOverlay"/></item>
/// <item><see cref="IMustangPerformanceRecordingOverlay"/></item>
/// </list>.
/// </summary>
/// <typeparam name="TOverlay">
/// The type of the overlay:
/// <list type="bullet">
/// <item><see cref="IMustangAccelerationOverlay"/></item>
/// <item><see cref="IMustangPerformanceRecordingOverlay"/></item>
/// </list>.
/// </typeparam>
public abstract class GradientBarOverlayRendererBase<TOverlay> : OverlayRendererBase<TOverlay>, IDisposable where TOverlay : class, IGradientPositionOverlay
{
	/// <summary>
	/// The recorder and the cached border picture are built once; the recorder is disposed together
	/// with this renderer.
	/// </summary>
	private readonly Func<IStyle> m_styleFactory;
	private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
	private readonly Owned<IPictureRecorder> m_pictureRecorder;
	/// <summary>
	/// The border is recorded on the first render at the size of that frame's clip bounds and is
	/// reused on every later frame.
	/// </summary>
	private IPicture? m_borderPathPicture;
	private bool m_isDisposed;
	private const float s_width = 25;
	private const float s_height = 55;
	private const float s_borderWidth = 0.5f;
	/// <summary>
	/// This is half of the border width, so the stroke is inset to sit fully inside the 25 by 55
	/// box.
	/// </summary>
	private const float s_halfBorderWidth = 0.25f;
	private const float s_gradientPoint = 0.2186f;
	private const float s_horizontalBarHeight = 1.25f;
	/// <summary>
	/// Bars are centred on their y position, so each bar extends half its height above and below
	/// that position.
	/// </summary>
	private const float s_halfHorizontalBarHeight = s_horizontalBarHeight / 2;
	private const float s_horizontalBarTopPosition = 2.75f;
	/// <summary>
	/// With a spacing of 2.5 and a top position of 2.75, this gives 21 bars, at 2.75, 5.25 and so
	/// on up to 52.75.
	/// </summary>
	private const float s_horizontalBarBottomPosition = 52.75f;
	private const float s_horizontalBarSpacing = 2.5f;
	private const float s_borderTopGradientPoint = 0.3149f; // 0.3149 is the fraction of the border gradient height to start and finish the gradient
	/// <summary>
	/// The border is opaque only between these two fractions and fades to transparent toward the
	/// top and bottom ends.
	/// </summary>
	private const float s_borderBottomGradientPoint = 0.6888f;
	private const float s_borderGradientBuffer = 7.171123f; // 7.171123 is how much of the border to render offscreen so that we don't get any awkward borders at the beginning/end of the gradient
	private static readonly Color s_borderOpaque = Color.FromArgb(255, 255, 255, 255);
	private static readonly Color s_borderTransparent = Color.FromArgb(0, 255, 255, 255);
	private static readonly Color s_horizontalBar = Color.FromArgb(255, 29, 34, 42);

	/// <summary>
	/// Gets the gradient.
	/// </summary>
	protected abstract Collection<Color> GradientColors { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="GradientBarOverlayRendererBase{TOverlay}"/> class.
	/// </summary>
	/// <param name="styleFactory">
	/// The factory that creates <see cref="IStyle"/>.
	/// </param>
	/// <param name="pathBuilderFactory">
	/// The factory that creates <see cref="IPathBuilder"/>.
	/// </param>
	/// <param name="pictureRecorder">
	/// The instance of <see cref="IPictureRecorder"/>.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="styleFactory"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="pathBuilderFactory"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="pictureRecorder"/> is <c>null</c>.
	/// </exception>
	protected GradientBarOverlayRendererBase(Func<IStyle> styleFactory, Func<Owned<IPathBuilder>> pathBuilderFactory, Owned<IPictureRecorder> pictureRecorder)
	{
		m_styleFactory = styleFactory.ThrowIfNull(nameof(styleFactory));
		m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull(nameof(pathBuilderFactory));
		m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
	}

	/// <summary>
	/// A dispose method.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// A disposing method.
	/// </summary>
	/// <param name="disposing">
	/// The value indicating whether is disposing or not.
	/// </param>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposing || m_isDisposed)
		{
			return;
		}

		m_isDisposed = true;
		m_pictureRecorder.Dispose();
	}

	/// <summary>
	/// Renders <paramref name="overlay"/> to <paramref name="canvas"/>.
	/// </summary>
	/// <param name="overlay">
	/// The overlay to render.
	/// </param>
	/// <param name="canvas">
	/// The canvas to render <paramref name="overlay"/> to.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="overlay"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="canvas"/> is <c>null</c>.
	/// </exception>
	protected override void RenderOverlay(TOverlay overlay, ICanvas canvas)
	{
		// The constraint already guarantees IGradientPositionOverlay, so this cast cannot fail.
		IGradientPositionOverlay gradientPositionOverlay = (IGradientPositionOverlay)overlay;

		_ = gradientPositionOverlay.ThrowIfNull("GradientPositionOverlay");
		_ = canvas.ThrowIfNull(nameof(canvas));

		RectangleF deviceClipBound = canvas.GetDeviceClipBounds();

		// PopUI engine has at least 0.5px padding on the top, left and right
		float scale = Math.Min((deviceClipBound.Height / (s_height + 0.5f)), (deviceClipBound.Width / (s_width + 0.5f)));

		// This uses unscaled device bounds, so a later change in clip size does not rebuild the
		// picture.
		m_borderPathPicture ??= CreatePicture(new RectangleF(0, 0, deviceClipBound.Width, deviceClipBound.Height));

		canvas.Save();
		canvas.NormalizeBounds(deviceClipBound.Location, scale);

		// The loop divides by scale and DrawHorizontalBar multiplies by it again, so bars land at
		// the unscaled design positions. The 0.1 margin keeps the 52.75 bar despite float rounding
		// as the positions accumulate.
		for (float yPos = s_horizontalBarTopPosition / scale; yPos < (s_horizontalBarBottomPosition + 0.1f) / scale; yPos += s_horizontalBarSpacing / scale)
		{
			DrawHorizontalBar(canvas, scale, yPos);
		}

		// A position of zero or below draws no fill, only the bars and the border.
		if (gradientPositionOverlay.Position > 0)
		{
			DrawPosition(gradientPositionOverlay.Position, canvas);
		}

		// The border is drawn last, so it stays on top of the bars and the fill.
		canvas.DrawPicture(m_borderPathPicture);
		canvas.Restore();
	}

	/// <summary>
	/// Returns the scaled representation of the position for the gradient.
	/// </summary>
	/// <param name="overlayPosition">
	/// The position to be scaled.
	/// </param>
	/// <returns>
	/// The position as 0 to 1.
	/// </returns>
	protected virtual float GetPositionFraction(double overlayPosition)
	{
		// The input is treated as a percentage: 50 gives 0.5, and values outside 0 to 100 are
		// clamped.
		return (float)(Math.Clamp(overlayPosition, 0, 100) / 100);
	}

	private IPicture CreatePicture(RectangleF bounds)
	{
		using (ICanvas recordingCanvas = m_pictureRecorder.Value.BeginRecording(bounds))
		{
			IPath path;

			using (Owned<IPathBuilder> pathBuilder = m_pathBuilderFactory.Invoke())
			{
				// The bottom edge uses 0.25 directly, which is the same inset value as
				// s_halfBorderWidth.
				path = pathBuilder.Value.MoveTo(new PointF(s_halfBorderWidth, s_halfBorderWidth)).LineTo(new PointF(s_width + s_halfBorderWidth, s_halfBorderWidth)).LineTo(new PointF(s_width + s_halfBorderWidth, s_height + 0.25f)).LineTo(new PointF(s_halfBorderWidth, s_height + 0.25f)).LineTo(new PointF(s_halfBorderWidth, s_halfBorderWidth)).Close().Build();
			}

			List<Color> borderGradient = new()
			{
				s_borderTransparent,
				s_borderOpaque,
				s_borderOpaque,
				s_borderTransparent
			};

			List<float> fractionalPositions = new()
			{
				0f,
				s_borderTopGradientPoint,
				s_borderBottomGradientPoint,
				1f
			};

			// The gradient runs from 7.17 units above the box to 7.17 units below it, so the fade
			// points fall relative to that extended span and not to the box itself.
			recordingCanvas.DrawLinearGradient(path, new PointF(0, -s_borderGradientBuffer), new PointF(0, s_height + s_borderGradientBuffer), borderGradient, fractionalPositions, TileMode.Clamp, CreateStyle(FillStyle.Stroke, Color.Pink, s_borderWidth, true));
			recordingCanvas.DrawLinearGradient(path, new PointF(0, -s_borderGradientBuffer), new PointF(0, s_height + s_borderGradientBuffer), borderGradient, fractionalPositions, TileMode.Clamp, CreateStyle(FillStyle.Stroke, Color.Pink, s_borderWidth, true));

			return m_pictureRecorder.Value.EndRecording();
		}
	}

	private void DrawHorizontalBar(ICanvas canvas, float scale, float yPos)
	{
		float yValue = yPos * scale;

		RectangleF gradientBounds = new(s_borderWidth, yValue - s_halfHorizontalBarHeight, s_width - s_borderWidth, s_horizontalBarHeight);

		canvas.DrawRectangle(gradientBounds, CreateStyle(FillStyle.Fill | FillStyle.Stroke, s_horizontalBar, 0, true));
	}

	private void DrawPosition(double position, ICanvas canvas)
	{
		float pathHeight = s_height - s_borderWidth;
		// Position 0.5 gives 55 − 0.5 × 54.5 = 27.75, so the fill grows upward from the bottom
		// edge.
		float yFrac = (float)(s_height - (GetPositionFraction(position) * pathHeight));

		RectangleF gradientBounds = new(s_borderWidth, yFrac, s_width - s_borderWidth, s_height - yFrac);

		// GradientColors needs three colours to match the three stops 0, 0.2186 and 1.
		canvas.DrawLinearGradient(gradientBounds, new PointF(0, yFrac), new PointF(0, s_height), GradientColors, new List<float>(3)
		{
			0,
			s_gradientPoint,
			1
		}, TileMode.Clamp);
	}

	private IStyle CreateStyle(FillStyle fillStyle, Color color, float strokeWidth, bool antiAlias = true)
	{
		IStyle style = m_styleFactory.Invoke();

		style.FillStyle = fillStyle;
		style.Color = color;
		style.StrokeWidth = strokeWidth;
		style.AntiAlias = antiAlias;

		return style;
	}
}
