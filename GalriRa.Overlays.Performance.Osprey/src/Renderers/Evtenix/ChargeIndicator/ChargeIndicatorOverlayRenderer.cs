namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ChargeIndicator;

/// <summary>
/// Renderer for <see cref="IChargeIndicatorOverlay"/>
/// </summary>
public class ChargeIndicatorOverlayRenderer : OverlayRendererBase<IChargeIndicatorOverlay>, IDisposable
{
	/// <summary>
	/// Owns the deserialized icon once it is created; the renderer disposes it, so it must not be
	/// shared outside this class.
	/// </summary>
	private readonly PictureFactory m_pictureFactory;
	private Owned<IPicture>? m_icon;
	private bool m_isDisposed;

	private const string s_iconPath = "GalriRa.Overlays.Performance.Osprey.serialized.icn_evtenix_ev_chargePlus.svg.picture";

	/// <summary>
	/// Initializes a new instance of the <see cref="ChargeIndicatorOverlayRenderer"/> class.
	/// </summary>
	/// <param name="pictureFactory">
	/// The factory that deserializes <see cref="IPicture"/> from serialized data.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="pictureFactory"/> is null.
	/// </exception>
	public ChargeIndicatorOverlayRenderer(PictureFactory pictureFactory)
	{
		m_pictureFactory = pictureFactory.ThrowIfNull(nameof(pictureFactory));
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
		if (!m_isDisposed && disposing)
		{
			m_isDisposed = true;

			m_icon?.Dispose();
		}
	}

	/// <inheritdoc/>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="overlay"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="canvas"/> is <c>null</c>.
	/// </exception>
	protected override void RenderOverlay(IChargeIndicatorOverlay overlay, ICanvas canvas)
	{
		overlay.ThrowIfNull(nameof(overlay));
		canvas.ThrowIfNull(nameof(canvas));

		// Nothing is drawn while charge boost is inactive, and the icon is not even loaded until
		// the first active frame.
		if (!overlay.ChargePlusActive)
		{
			return;
		}

		RectangleF deviceClipBound = canvas.GetDeviceClipBounds();
		// The smaller side is used so the square icon fits inside a region that is not square.
		float size = Math.Min(deviceClipBound.Width, deviceClipBound.Height);

		// The icon is deserialized once and then reused for every later frame.
		m_icon ??= OspreyRendererHelper.CreatePicture(m_pictureFactory, s_iconPath);

		IPicture icon = m_icon.Value;
		// Dividing by the larger side of the icon makes it fill the region. For example, a 40 by
		// 40 region and a 20 by 16 icon give a scale of 2.
		float iconSize = Math.Max(icon.CullRect.Value.Width, icon.CullRect.Value.Height);

		// Save and Restore keep the scaling from leaking into whatever is drawn on this canvas
		// next.
		canvas.Save();

		canvas.NormalizeBounds(deviceClipBound.Location, size / iconSize);
		DrawIcon(canvas, icon);

		canvas.Restore();
	}

	private static void DrawIcon(ICanvas canvas, IPicture icon)
	{
		canvas.DrawPicture(icon);
	}
}
