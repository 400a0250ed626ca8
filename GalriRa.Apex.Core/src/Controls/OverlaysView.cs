/*
 * Displays overlays on a canvas, with rendering done on a background task and composing done on
 * the UI thread. Updated events from the overlays in the bound layout container schedule at most
 * one pending render task. That task waits an adaptive delay, renders under a semaphore, then asks
 * the UI thread to invalidate the surface. The Paint handler composes the compositor's output onto
 * the canvas; when the clip bounds change, it first clears the canvas and resizes the compositor.
 * m_compositor and m_renderingPending are shared between the UI thread and the render task, and
 * rebinding OverlayLayout replaces the compositor and the event subscriptions together.
 */
using Autofac.Features.OwnedInstances;
using Qualefen.Logging;
using Qualefen.Threading;
using Qualefen.Timing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using  GalriRa.UI.Controls.Canvas;
using Microsoft.Maui.Controls;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

using Interlocked = System.Threading.Interlocked;
namespace GalriRa.Apex.Core.Controls;

public class OverlaysView : CanvasView
{
	private readonly IDispatcher m_dispatcher;
	private readonly ITaskRunner m_taskRunner;
	private readonly OverlayCompositorFactory<ICanvas> m_overlayCompositorFactory;
	private readonly ISemaphoreSlim m_renderingSerializationSemaphore;
	private readonly AdaptiveDelayFactory m_adaptiveDelayFactory;
	private readonly ILogger m_logger;

	/// <summary>
	/// Built from the bound container. It is null when nothing is bound or after disposal, and both
	/// paint and render then skip their work.
	/// </summary>
	private IOverlayCompositor<ICanvas>? m_compositor;
	/// <summary>
	/// A delay property change swaps in a new instance from the factory, dropping whatever state
	/// the old one held.
	/// </summary>
	private IAdaptiveDelay? m_renderingDelay;
	private volatile bool m_isDisposed = false;
	/// <summary>
	/// Holds 0 or 1. A compare-exchange sets it to 1 when a render task is scheduled, and that task
	/// clears it just before rendering.
	/// </summary>
	private volatile int m_renderingPending = 0;


	/// <summary>
	/// Clip bounds of the last paint that resized the compositor. Setting it to Empty makes the
	/// next paint treat the surface as resized.
	/// </summary>
	private Rectangle m_prevBounds = Rectangle.Empty;

	private DateTime m_debugLastPaintTime = DateTime.Now;
	private DateTime m_debugLastRenderTime = DateTime.Now;

	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public OverlaysView() : this
	(
		DependencyService.Resolve<ISemaphoreSlim>(),
		DependencyService.Resolve<AdaptiveDelayFactory>(),
		DependencyService.Resolve<IDispatcher>(),
		DependencyService.Resolve<ITaskRunner>(),
		DependencyService.Resolve<OverlayCompositorFactory<ICanvas>>(),
		DependencyService.Resolve<ILogger>()
	) { }

	internal OverlaysView(ISemaphoreSlim renderingSerializationSemaphore, AdaptiveDelayFactory adaptiveDelayFactory, IDispatcher dispatcher, ITaskRunner taskRunner, OverlayCompositorFactory<ICanvas> overlayCompositorFactory, ILogger logger)
	{
		this.m_dispatcher = dispatcher;
		this.m_taskRunner = taskRunner;
		this.m_adaptiveDelayFactory = adaptiveDelayFactory;
		this.m_overlayCompositorFactory = overlayCompositorFactory;
		this.m_renderingSerializationSemaphore = renderingSerializationSemaphore;
		this.m_logger = logger;

		// Runs before any render can be scheduled, so m_renderingDelay is set before use. At this
		// point the properties still hold their defaults of 1, 50 and 10 ms.
		UpdateRenderingDelay(MinimumRenderDelay, MaximumRenderDelay, InitialRenderDelay);

		Paint += Canvas_Paint;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && !m_isDisposed)
		{
			// Set first so that a paint raised during teardown returns at once.
			m_isDisposed = true;

			Paint -= Canvas_Paint;

			UnsubscribeFromOverlayUpdates(OverlayLayout);

			// A render task already waiting still clears the pending flag, then sees null and
			// returns without invalidating the surface.
			m_compositor = null;
		}

		base.Dispose(disposing);
	}

	internal void Canvas_Paint(object? sender, PaintEventArgs e)
	{
		if (m_isDisposed)
			return;

		var startTime = DateTime.Now;

		var canvas = e.Canvas;
		// Read once into a local so that the resize and compose calls below use the same instance.
		var compositor = m_compositor;
		if (compositor is not null)
		{
			var bounds = canvas.GetDeviceClipBounds();
			// Example: the first paint after an 800x600 surface becomes 1024x768 clears it, sizes
			// the compositor to 1024x768 and resets the delay. Later paints at that size only
			// compose.
			if (!bounds.Equals(m_prevBounds))
			{
				canvas.Clear(Color.Transparent);
				compositor.UpdateDimensions(new Size(bounds.Width, bounds.Height));
				m_prevBounds = bounds;

				m_renderingDelay.Reset();
			}
			compositor.Compose(canvas);
		}

		// Time since the previous paint started. If two paints share a timestamp, d is 0 and the
		// fps line logs infinity rather than throwing.
		var d = startTime.Subtract(m_debugLastPaintTime).TotalMilliseconds;
		m_logger.Log(LogSeverity.Debug, $"Composition Interval (ms): {d}");
		m_logger.Log(LogSeverity.Debug, $"Composition Interval (fps): {1000.0 / d}");
		m_logger.Log(LogSeverity.Debug, $"Composition Duration (ms): {DateTime.Now.Subtract(startTime).TotalMilliseconds}");

		m_debugLastPaintTime = startTime;
	}


	public void Refresh()
	{
		ForceRedraw();
	}

	private void ForceRedraw()
	{
		// Emptying the cached bounds makes the next Canvas_Paint clear the canvas, resize the
		// compositor and reset the delay, even when the size is unchanged.
		m_prevBounds = Rectangle.Empty;

		InvalidateSurface();

	}



	#region Properties

	public IOverlayLayoutContainer OverlayLayout
	{
		get { return (IOverlayLayoutContainer)GetValue(OverlayLayoutProperty); }
		set { SetValue(OverlayLayoutProperty, value); }
	}

	public long MinimumRenderDelay
	{
		get { return (long)GetValue(MinimumRenderDelayProperty); }
		set { SetValue(MinimumRenderDelayProperty, value); }
	}

	public long MaximumRenderDelay
	{
		get { return (long)GetValue(MaximumRenderDelayProperty); }
		set { SetValue(MaximumRenderDelayProperty, value); }
	}

	public long InitialRenderDelay
	{
		get { return (long)GetValue(InitialRenderDelayProperty); }
		set { SetValue(InitialRenderDelayProperty, value); }
	}

	#endregion

	#region Protected Methods

	protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
	{
		base.OnPropertyChanged(propertyName);

		// Becoming visible forces a full redraw; becoming hidden does nothing here.
		if (propertyName == IsVisibleProperty.PropertyName)
		{
			if (IsVisible)
			{
				ForceRedraw();
			}
		}
	}
	#endregion

	#region Private Methods


	private void OverlayLayoutChanged(IOverlayLayoutContainer? oldContainer, IOverlayLayoutContainer? newContainer)
	{
		if (oldContainer is not null)
		{
			UnsubscribeFromOverlayUpdates(oldContainer);
		}
		// Cleared before the new container is wired so that nothing composes with the old
		// compositor in between.
		m_compositor = null;

		if (newContainer is not null)
		{
			// Only the overlays the container holds at this moment receive the handler.
			SubscribeToOverlayUpdates(newContainer);

			m_compositor = m_overlayCompositorFactory.Invoke(newContainer);

			ForceRedraw();
		}
	}

	private void UpdateMinimumRenderingDelay(long newValue)
		=> UpdateRenderingDelay(newValue, MaximumRenderDelay, InitialRenderDelay);

	private void UpdateMaximumRenderingDelay(long newValue)
		=> UpdateRenderingDelay(MinimumRenderDelay, newValue, InitialRenderDelay);

	private void UpdateInitialRenderingDelay(long newValue)
		=> UpdateRenderingDelay(MinimumRenderDelay, MaximumRenderDelay, newValue);

	[System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(m_renderingDelay))]
	private void UpdateRenderingDelay(long min, long max, long initial)
	{
		// The factory takes its arguments in the order initial, up factor, maximum, down factor,
		// minimum. All three times arrive as milliseconds.
		m_renderingDelay = m_adaptiveDelayFactory.Invoke(TimeSpan.FromMilliseconds(initial),
			s_upFactor,
			TimeSpan.FromMilliseconds(max),
			s_downFactor,
			TimeSpan.FromMilliseconds(min));
	}

	private void Overlay_Updated(object? sender, EventArgs e)
	{
		InvalidateRendering();
	}

	private void InvalidateRendering()
	{
		// CompareExchange returns the prior value. A 1 means a task is already waiting and will
		// pick this update up, so a burst of Updated events collapses into one render.
		if (Interlocked.CompareExchange(ref m_renderingPending, 1, 0) != default)
			return;

		m_taskRunner.RunSilently(async () =>
		{
			m_logger.Log(LogSeverity.Debug, $"Rendering Adaptive Delay (ms): {m_renderingDelay.Value.TotalMilliseconds}");

			// While this wait runs the flag stays 1, so further overlay updates fold into this run
			// instead of scheduling more tasks.
			await m_taskRunner.DelayAsync(m_renderingDelay.Value).ConfigureAwait(false);

			// Serializes render passes, because a follow-up task can be scheduled while this one
			// is still rendering.
			using (var guard = await m_renderingSerializationSemaphore.EnterAsync().ConfigureAwait(false))
			{
				// Reset the pending state
				m_renderingPending = default;

				var compositor = m_compositor;
				if (compositor is null)
					return;

				var startTime = DateTime.Now;

				// Pending was cleared above, so an update arriving during this call sets it back
				// to 1 and schedules a follow-up task. That is the busy state handed to the delay
				// next.
				compositor.RenderOverlaysIfDirty();

				// Update the 'is busy' state of the rendering delay
				m_renderingDelay.Update(m_renderingPending != default);

				var d = startTime.Subtract(m_debugLastRenderTime).TotalMilliseconds;
				m_logger.Log(LogSeverity.Debug, $"Rendering Interval (ms): {d}");
				m_logger.Log(LogSeverity.Debug, $"Rendering Duration (ms): {DateTime.Now.Subtract(startTime).TotalMilliseconds}");

				m_debugLastRenderTime = startTime;
			}

			// Force a redraw on the UI thread, irrespective of whether the render produced a new bitmap or not
			m_dispatcher.CallOrInvoke(InvalidateSurface);
		});
	}

	private void SubscribeToOverlayUpdates(IOverlayLayoutContainer container)
	{
		// A null container leaves the subscriptions untouched.
		if (container is null)
			return;

		foreach (var renderedOverlay in container)
		{
			renderedOverlay.Overlay.Updated += Overlay_Updated;
		}
	}

	private void UnsubscribeFromOverlayUpdates(IOverlayLayoutContainer? oldContainer)
	{
		if (oldContainer is null)
			return;

		foreach (var renderedOverlay in oldContainer)
		{
			renderedOverlay.Overlay.Updated -= Overlay_Updated;
		}
	}

	#endregion

	#region VisibleForTesting

	internal Rectangle PrevBounds => m_prevBounds;

	#endregion

	#region BindableProperties

	/// <summary>
	/// OneWay binding with a null default. Its change callback swaps the subscriptions and the
	/// compositor.
	/// </summary>
	public static readonly BindableProperty OverlayLayoutProperty =
		BindableProperty.Create(nameof(OverlayLayout), typeof(IOverlayLayoutContainer), typeof(OverlaysView), null, BindingMode.OneWay, null, (bindable, oldValue, newValue)
				=> ((OverlaysView)bindable).OverlayLayoutChanged((IOverlayLayoutContainer?)oldValue, (IOverlayLayoutContainer?)newValue));

	/// <summary>
	/// The three delay properties are OneTime. Each change rebuilds the adaptive delay from the new
	/// value plus the other two current values.
	/// </summary>
	public static readonly BindableProperty MinimumRenderDelayProperty =
		BindableProperty.Create(nameof(MinimumRenderDelay), typeof(long), typeof(OverlaysView), 1L, BindingMode.OneTime, null, (bindable, oldValue, newValue) =>
		{
			((OverlaysView)bindable).UpdateMinimumRenderingDelay((long)newValue);
		});

	public static readonly BindableProperty MaximumRenderDelayProperty =
		BindableProperty.Create(nameof(MaximumRenderDelay), typeof(long), typeof(OverlaysView), 50L, BindingMode.OneTime, null, (bindable, oldValue, newValue) =>
		{
			((OverlaysView)bindable).UpdateMaximumRenderingDelay((long)newValue);
		});

	public static readonly BindableProperty InitialRenderDelayProperty =
		BindableProperty.Create(nameof(InitialRenderDelay), typeof(long), typeof(OverlaysView), 10L, BindingMode.OneTime, null, (bindable, oldValue, newValue) =>
		{
			((OverlaysView)bindable).UpdateInitialRenderingDelay((long)newValue);
		});
	
	private const long s_defaultMinDelayMS = 1;
	private const long s_defaultMaxDelayMS = 50;
	private const long s_defaultInitialDelayMS = 10;

	/// <summary>
	/// The up factor is 1.125 and the down factor is 127/128, about 0.992. Both are passed
	/// unchanged to the delay factory.
	/// </summary>
	private const double s_upFactor = 1.125;
	private const double s_downFactor = 1.0 / 128.0 * 127.0;

	#endregion
}
