using System;
using Qualefen.Extensions;
using Microsoft.Graphics.Canvas;
using Windows.Foundation.Collections;
using Windows.Graphics.DirectX.Direct3D11;
using Windows.Media.Effects;
using Windows.Media.MediaProperties;
using Windows.Storage.Streams;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Qualefen.Logging;
using WinRT;

namespace GalriRa.Overlays.Windows.WinRTComponent;

public sealed class VideoCompositor : IVideoCompositor
{
	#region Static

	public const string RenderTimeCallbackKey = nameof(RenderTimeCallbackKey);
	public const string RenderCallbackKey = nameof(RenderCallbackKey);
	public const string LogCallbackKey = nameof(LogCallbackKey);

	#endregion

	#region Private Fields

	private bool m_isConfigured;
	private IDirect3DDevice? m_device;
	private CanvasDevice? m_canvasDevice;
	private Action<TimeSpan>? m_renderTimeCallback;
	private Action<IntPtr, int, int>? m_renderCallback;
	private Action<int, string, string>? m_logCallback;

	private byte[]? m_bufferContents;
	private GCHandle m_bufferHandle;
	private IntPtr m_bufferAddr;
	private IBuffer? m_buffer;

	/// <summary>
	/// Bytes per pixel: four 8-bit channels.
	/// </summary>
	private const uint s_bpp = 32 / 8; // 32BPP or 8 bits per channel

	#endregion

	/// <summary>
	/// The render callbacks will be non-<see langword="null"/> if <see cref="m_isConfigured"/> is <see langword="true"/>.
	/// </summary>
	/// <remarks>
	/// Informs the compiler that it can treat <see cref="m_renderCallback"/> and <see cref="m_renderTimeCallback"/>
	/// as non-nullable fields when this property returns <see langword="true"/>.
	///
	/// <see href="https://learn.microsoft.com/en-us/dotnet/csharp/language-reference/attributes/nullable-analysis#member-notnullwhen">See the documentation on when nulls are allowed.</see>
	/// </remarks>
	[MemberNotNullWhen(true, nameof(m_renderCallback), nameof(m_renderTimeCallback))]
	private bool IsConfigured
	{
		[MemberNotNullWhen(true, nameof(m_renderCallback), nameof(m_renderTimeCallback))]
		get => m_isConfigured;
		[MemberNotNullWhen(true, nameof(m_renderCallback), nameof(m_renderTimeCallback))]
		set => m_isConfigured = value;
	}

	/// <summary>
	/// Tells the app that this compositor uses the input frame timing information to process frames.
	/// </summary>
	public bool TimeIndependent { get; }

	public void Close(MediaEffectClosedReason reason)
	{
		switch (reason)
		{
			case MediaEffectClosedReason.Done: break;
			case MediaEffectClosedReason.EffectCurrentlyUnloaded: break;
			default: Log(LogSeverity.Warn, $"Video compositor closed with unexpected reason: {reason}."); break;
		}

		// Guarded because Close may run without SetEncodingProperties ever having allocated the
		// handle.
		if (m_bufferHandle.IsAllocated)
			m_bufferHandle.Free();
		m_canvasDevice?.Dispose();
		m_device?.Dispose();
	}

	public void CompositeFrame(CompositeVideoFrameContext context)
	{
		ThrowHelper.ThrowIfNull(context);

		// Fails fast when SetProperties has not run; after this check the compiler treats both
		// render callbacks as non-null.
		if (!IsConfigured)
			ThrowException(ErrorCode.InvalidPropertySetError, "The compositor must be configured with a valid property set.");

		var outputFrame = context.OutputFrame;

		// Use the RelativeTime if it is supplied.
		if (outputFrame.RelativeTime.HasValue)
			m_renderTimeCallback(outputFrame.RelativeTime.Value);
		else
			Log(LogSeverity.Error, $"Tried to compose a frame without a time! This should not happen. Composition may continue, but could result in stale or missing data.");

		var videoFrame = context.BackgroundFrame;
		int width = default;
		int height = default;

		// Gather frame data.
		try
		{
			using var bitmap = CanvasBitmap.CreateFromDirect3D11Surface(m_canvasDevice, videoFrame.Direct3DSurface);
			// Fills the shared buffer before the callback runs; the surface must not hold more
			// pixel bytes than the buffer allocated in SetEncodingProperties.
			bitmap.GetPixelBytes(m_buffer);

			width = (int)bitmap.SizeInPixels.Width;
			height = (int)bitmap.SizeInPixels.Height;
		}
		catch (Exception ex)
		{
			ThrowException(ErrorCode.SurfaceAccessError, $"Could not access input surface: {ex.Message}");
		}

		// Do set work.
		try { m_renderCallback(m_bufferAddr, width, height); }
		catch (Exception ex) { ThrowException(ErrorCode.CallbackError, $"Error invoking render callback: {ex.Message}"); }

		// Modify appropriate surface.
		try
		{
			using var bitmap = CanvasBitmap.CreateFromDirect3D11Surface(m_canvasDevice, outputFrame.Direct3DSurface);
			// Writes the callback's result to the output surface, so this step must follow the
			// render callback.
			bitmap.SetPixelBytes(m_buffer);
		}
		catch (Exception ex)
		{
			ThrowException(ErrorCode.SurfaceAccessError, $"Could not access output surface: {ex.Message}");
		}
	}

	public void DiscardQueuedFrames()
	{
		// No op.
	}

	public void SetEncodingProperties(VideoEncodingProperties backgroundProperties, IDirect3DDevice device)
	{
		ThrowHelper.ThrowIfNull(backgroundProperties);
		m_device = ThrowHelper.ThrowIfNull(device);

		m_canvasDevice = CanvasDevice.CreateFromDirect3D11Device(m_device);

		// Buffer holds one frame as 4 bytes per pixel, e.g. 1920x1080 gives 8,294,400 bytes. The
		// product is computed in uint, so the size is fixed by the encoding properties, not by the
		// surfaces seen later in CompositeFrame.
		m_bufferContents = new byte[(backgroundProperties.Width * backgroundProperties.Height) * s_bpp];
		// Pinned so that the address handed to the render callback stays valid across frames while
		// the GC runs; Close frees the handle.
		m_bufferHandle = GCHandle.Alloc(m_bufferContents, GCHandleType.Pinned);
		m_bufferAddr = m_bufferHandle.AddrOfPinnedObject();
		// The IBuffer wraps the same pinned array, so Win2D reads and writes the very bytes the
		// callback sees through m_bufferAddr.
		m_buffer = m_bufferContents.AsBuffer();
	}

	public void SetProperties(IPropertySet configuration)
	{
		ThrowHelper.ThrowIfNull(configuration);

		// The log callback is read first so that errors raised for the required keys can already
		// be logged.
		ValidateProperty(configuration, LogCallbackKey, ref m_logCallback, optional: true);
		ValidateProperty(configuration, RenderTimeCallbackKey, ref m_renderTimeCallback);
		ValidateProperty(configuration, RenderCallbackKey, ref m_renderCallback);

		// Reached only if both required callbacks were read, since ValidateProperty throws for a
		// missing required key.
		IsConfigured = true;
	}



	/// <summary>
	/// Tries to get a value from a <paramref name="propertySet"/> and assign to <paramref name="variable"/> having validated it against <typeparamref name="T"/>.
	/// If it fails and the property is not optional, throws an <see cref="Exception"/>.
	/// </summary>
	/// <typeparam name="T">The expected type for the property stored in <paramref name="propertySet"/>.</typeparam>
	/// <param name="propertySet">The dictionary.</param>
	/// <param name="propertyKey">The key to use to query <paramref name="propertySet"/>.</param>
	/// <param name="variable">The variable to hold the value being asked for.</param>
	/// <param name="optional">If true, a missing or invalid property is not an error.</param>
	private bool ValidateProperty<T>(IPropertySet propertySet, string propertyKey, [NotNullWhen(true)] ref T variable, bool optional = false)
	{
		// A present value of the wrong delegate type counts as missing.
		if (propertySet.TryGetValue(propertyKey, out var n) && n is T res)
		{
			variable = res;
			return true;
		}

		if (!optional)
			ThrowException(ErrorCode.InvalidPropertySetError, $"Invalid property set. Missing the required '{propertyKey}', or of invalid type.");

		return false;
	}

	// Logs through the callback supplied in the property set.
	private void Log(LogSeverity logSeverity, string message, [CallerMemberName] string? source = null)
		=> m_logCallback?.Invoke((int)logSeverity, message, source is null ? null! : $"{nameof(VideoCompositor)}." + source);


	/// <summary>
	/// Throws an <see cref="ErrorCode"/> as a <see cref="Exception"/>. <br />
	/// Logs the exception before doing so.
	/// </summary>
	/// <param name="exceptionCode">The error HRESULT to throw.</param>
	/// <param name="source">The source of the error. Defaulted to current method.</param>
	/// <exception cref="Exception"></exception>
	[DoesNotReturn]
	private void ThrowException(ErrorCode exceptionCode, string message, [CallerMemberName] string? source = null)
	{
		Log(LogSeverity.Error, message, source);
		// The HRESULT reaches the WinRT caller; the message is kept only in the log.
		throw ExceptionHelpers.GetExceptionForHR((int)exceptionCode);
	}
}

/// <summary>
/// Custom HRESULTs surfaced to the host through the thrown exception.
/// </summary>
public enum ErrorCode
{
	InvalidPropertySetError = unchecked((int)0x80040600),
	SurfaceAccessError = unchecked((int)0x80040601),
	CallbackError = unchecked((int)0x80040602)
}
