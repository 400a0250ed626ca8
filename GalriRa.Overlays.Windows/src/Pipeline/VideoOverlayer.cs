/*
 * Burns layout overlays into a video file through Windows.Media.Editing. OverlayAsync opens the
 * input and creates or replaces the output, then builds a compositor definition with three
 * callbacks: frame time, per-frame rendering and logging. It places the clip and an overlay layer
 * in a MediaComposition and renders it to file while reporting progress. File access errors, COM
 * errors and transcode failures all surface as PipelineException. The clip offset is instance
 * state: each call sets it and the frame time callback reads it.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Exceptions;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Windows.WinRTComponent;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Media.Editing;
using Windows.Storage;

namespace GalriRa.Overlays.Windows.Pipeline
{
    public class VideoOverlayer : IVideoOverlayer
    {
        #region Fields
        
        /// <summary>
        /// Observers of CurrentFrameTime see time in the source video, not in the trimmed
        /// composition.
        /// </summary>
        private readonly INotifiableValue<TimeSpan> m_currentFrameTime;
        private readonly OverlayCompositorFactory<ICanvas> m_overlayCompositorFactory;
        private readonly BitmapFromBufferFactory m_bitmapFromBufferFactory;
        private readonly ILogger m_logger;
        private readonly ICompositorDefinitionConstructor m_compositorDefinitionConstructor;

        /// <summary>
        /// Start of the requested range. It is added to each composition time so reported times
        /// match the source.
        /// </summary>
        private TimeSpan m_clipOffset = TimeSpan.Zero;

        #endregion Fields

        #region Constructors

        public VideoOverlayer(
            INotifiableValueFactory notifiableValueFactory, 
            OverlayCompositorFactory<ICanvas> overlayCompositorFactory, 
            BitmapFromBufferFactory bitmapFromBufferFactory, 
            ILogger logger,
            ICompositorDefinitionConstructor compositorDefinitionConstructor)
        {
            m_currentFrameTime = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory)).Create<TimeSpan>();
            m_overlayCompositorFactory = overlayCompositorFactory.ThrowIfNull(nameof(overlayCompositorFactory));
            m_bitmapFromBufferFactory = bitmapFromBufferFactory.ThrowIfNull(nameof(bitmapFromBufferFactory));
            m_logger = logger.ThrowIfNull(nameof(logger));
            m_compositorDefinitionConstructor = compositorDefinitionConstructor.ThrowIfNull(nameof(compositorDefinitionConstructor));
        }

        #endregion Constructors

        #region Properties

        public IReadOnlyNotifiableValue<TimeSpan> CurrentFrameTime => m_currentFrameTime;

        #endregion Properties

        #region Public Methods
        
        public async Task OverlayAsync(string sourceFilePath, string outputFilePath, IOverlayLayoutContainer layout, IProgress<double> progress, ITimeRange? clipTimeRange = null, CancellationToken cancellationToken = default)
        {
            _ = sourceFilePath.ThrowIfNullOrWhiteSpace(nameof(sourceFilePath));
            _ = outputFilePath.ThrowIfNullOrWhiteSpace(nameof(outputFilePath));
            _ = progress.ThrowIfNull(nameof(progress));

            // Example: with a range starting at 10 s, a composition time of 2 s is reported as 12
            // s.
            m_clipOffset = clipTimeRange?.Start ?? TimeSpan.Zero;

            // Each call gets a new compositor for this layout. A null layout throws here.
            var compositor = m_overlayCompositorFactory(layout.ThrowIfNull(nameof(layout)));

            StorageFile videoInput;
            
            try
            {
                // Catch clauses run from specific to general. Every failure to open the input
                // becomes a PipelineException with a specific message.
                videoInput = await StorageFile
                    .GetFileFromPathAsync(sourceFilePath)
                    .AsTask()
                    .ConfigureAwait(false);
            }
            catch (FileNotFoundException e)
            {
                throw new PipelineException("Input video file not found", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new PipelineException("Permission denied when attempting to read input video file", e);
            }
            catch (ArgumentException e)
            {
                throw new PipelineException("Invalid input file path", e);
            }
            catch (Exception e)
            {
                throw new PipelineException("Could not read input video file", e);
            }

            StorageFile videoOutput;

            try
            {
                var outputFolder = await StorageFolder
                    .GetFolderFromPathAsync(Path.GetDirectoryName(outputFilePath))
                    .AsTask()
                    .ConfigureAwait(false);
                
                // ReplaceExisting overwrites any file already at the output path.
                videoOutput = await outputFolder
                    .CreateFileAsync(Path.GetFileName(outputFilePath), CreationCollisionOption.ReplaceExisting)
                    .AsTask()
                    .ConfigureAwait(false);
            }
            catch (FileNotFoundException e)
            {
                throw new PipelineException("Output path not found", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new PipelineException("Permission denied when attempting to access output path", e);
            }
            catch (ArgumentException e)
            {
                throw new PipelineException("Invalid output file path", e);
            }
            catch (Exception e)
            {
                throw new PipelineException("Could not create output video file", e);
            }

            try
            {
                // The callbacks capture layout and compositor. The integer severity from the
                // component is cast straight to LogSeverity.
                var compositorDefinition = m_compositorDefinitionConstructor.Construct(
                    t => OnRenderTimeChanged(t, layout),
                    (b, w, h) => RenderFrame(b, w, h, layout, compositor),
                    (severity, message, source) => OnLogMessageReceived((LogSeverity)severity, message, source));

                var clip = await MediaClip
                    .CreateFromFileAsync(videoInput)
                    .AsTask()
                    .ConfigureAwait(false);

                if (clipTimeRange is not null)
                {
                    clip.TrimTimeFromStart = clipTimeRange.Start;
                    // TrimTimeFromEnd is the amount cut from the end, not an end time. Example: a
                    // 60 s clip with range 10–40 s trims 10 s from the start and 20 s from the
                    // end. The log line prints those two amounts.
                    clip.TrimTimeFromEnd = clip.OriginalDuration.Subtract(clipTimeRange.End);

                    m_logger.Log(LogSeverity.Debug, $"Trimming the clip to {clip.TrimTimeFromStart} - {clip.TrimTimeFromEnd}", nameof(OverlayAsync));
                }

                var properties = clip.GetVideoEncodingProperties();

                // The compositor must know the frame size before rendering, because overlay
                // positions are fractions of it.
                compositor.UpdateDimensions(new Size((int)properties.Width, (int)properties.Height));

                var composition = new MediaComposition();

                var overlayLayer = new MediaOverlayLayer(compositorDefinition);
                // The layer holds one opaque black color clip as long as the clip's untrimmed
                // duration, so the layer covers the whole clip.
                overlayLayer.Overlays.Add(new MediaOverlay(MediaClip.CreateFromColor(global::Windows.UI.Color.FromArgb(255, 0, 0, 0), clip.OriginalDuration)));
                composition.OverlayLayers.Add(overlayLayer);
                composition.Clips.Add(clip);

                // Precise trimming cuts at the exact trim times rather than at the nearest
                // keyframe.
                var renderOp = composition.RenderToFileAsync(videoOutput, MediaTrimmingPreference.Precise);

                // The render operation reports 0–100, which is scaled to 0–1. For example, 50 is
                // reported as 0.5. Cancellation is passed to the render operation.
                var renderResult = await renderOp.AsTask(cancellationToken, new Progress<double>(renderTaskProgress => progress.Report(renderTaskProgress / 100))).ConfigureAwait(false);

                // A render can finish without throwing and still fail, so any reason other than
                // None is raised here.
                if (renderResult != global::Windows.Media.Transcoding.TranscodeFailureReason.None)
                {
                    throw new PipelineException($"Transcode failed. Code: {renderResult}");
                }
            }
            catch (COMException e)
            {
                // Only COM errors are translated here. PipelineExceptions thrown inside the try
                // block pass through unchanged.
                throw e.ToPipelineException();
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void OnLogMessageReceived(LogSeverity severity, string message, string source)
        {
            m_logger.Log(severity, message, source);
        }

        private void RenderFrame(IntPtr bufferPtr, int width, int height, IOverlayLayoutContainer layout, IOverlayCompositor<ICanvas> compositor)
        {
            // The bitmap wraps the frame buffer that the component passes in, so drawing on it
            // writes straight into the video frame. Both wrappers are disposed after each frame.
            using var bitmap = m_bitmapFromBufferFactory(width, height, ColorEncoding.Bgra8888, bufferPtr);
            using var surface = bitmap.CreateCanvas();

            // Overlays are re-rendered only when dirty, then composed onto the frame.
            compositor.RenderOverlaysIfDirty();
            compositor.Compose(surface);
        }

        private void OnRenderTimeChanged(TimeSpan newTime, IOverlayLayoutContainer layout)
        {
            m_currentFrameTime.Value = m_clipOffset.Add(newTime);
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Builds the VideoCompositorDefinition that calls back into VideoOverlayer. The callbacks
    /// receive the frame time, then a frame buffer pointer with its width and height, then a log
    /// entry as severity, message and source.
    /// </summary>
    public interface ICompositorDefinitionConstructor
    {
        global::Windows.Media.Effects.VideoCompositorDefinition Construct(
            Action<TimeSpan> renderTimeCallback,
            Action<nint, int, int> renderCallback,
            Action<int, string, string> logCallback);
    }
}
