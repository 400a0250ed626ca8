// Linux counterpart of GalriRa.Overlays.Windows' VideoOverlayer (Windows.Media.Editing with a WinRT video compositor):
// the `ffmpeg` program decodes the clip range to BGRA frames, each frame gets what the compositor
// callback gets on Windows (its source time into CurrentFrameTime, then the overlays rendered and
// composed into the frame), and a second `ffmpeg` encodes the frames, with the clip's audio, to the
// output MP4.
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using GalriRa.Drawing;
using GalriRa.Overlays;
using GalriRa.Overlays.Exceptions;
using GalriRa.Overlays.Layout;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.Apex.Linux.Platform;

/// <summary>
/// Holds no per-run state except the CurrentFrameTime value, which each run overwrites frame by
/// frame.
/// </summary>
public class FfmpegVideoOverlayer : IVideoOverlayer
{
    /// <summary>
    /// Set before each frame's overlays are rendered, so overlays reading it see that frame's
    /// source time.
    /// </summary>
    private readonly INotifiableValue<TimeSpan> m_currentFrameTime;
    private readonly OverlayCompositorFactory<ICanvas> m_overlayCompositorFactory;
    private readonly BitmapFromBufferFactory m_bitmapFromBufferFactory;
    private readonly ILogger m_logger;

    public FfmpegVideoOverlayer(
        INotifiableValueFactory notifiableValueFactory,
        OverlayCompositorFactory<ICanvas> overlayCompositorFactory,
        BitmapFromBufferFactory bitmapFromBufferFactory,
        ILogger logger)
    {
        m_currentFrameTime = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory)).Create<TimeSpan>();
        m_overlayCompositorFactory = overlayCompositorFactory.ThrowIfNull(nameof(overlayCompositorFactory));
        m_bitmapFromBufferFactory = bitmapFromBufferFactory.ThrowIfNull(nameof(bitmapFromBufferFactory));
        m_logger = logger.ThrowIfNull(nameof(logger));
    }

    /// <summary>
    /// Source-video time of the frame being processed.
    /// </summary>
    public IReadOnlyNotifiableValue<TimeSpan> CurrentFrameTime => m_currentFrameTime;

    /// <summary>
    /// Validates arguments, probes the source for size, rate and duration, then pipes raw frames
    /// from a decoding ffmpeg through RenderFrame into an encoding ffmpeg, reporting progress as it
    /// goes.
    /// </summary>
    public async Task OverlayAsync(string sourceFilePath, string outputFilePath, IOverlayLayoutContainer layout, IProgress<double> progress, ITimeRange? clipTimeRange = null, CancellationToken cancellationToken = default)
    {
        _ = sourceFilePath.ThrowIfNullOrWhiteSpace(nameof(sourceFilePath));
        _ = outputFilePath.ThrowIfNullOrWhiteSpace(nameof(outputFilePath));
        _ = progress.ThrowIfNull(nameof(progress));

        var compositor = m_overlayCompositorFactory(layout.ThrowIfNull(nameof(layout)));

        if (!File.Exists(sourceFilePath))
            throw new PipelineException("Input video file not found");
        if (!Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(outputFilePath))))
            throw new PipelineException("Output path not found");

        var (width, height, frameRate, sourceDuration) = await ProbeAsync(sourceFilePath, cancellationToken).ConfigureAwait(false);
        var start = clipTimeRange?.Start ?? TimeSpan.Zero;
        // With a clip range of 10 s to 25 s, duration is 15 s; without one, a 60 s source gives 60
        // s from start zero.
        var duration = clipTimeRange is null ? sourceDuration - start : clipTimeRange.End - start;
        // An empty clip fails, as the Windows composition's render does (ffmpeg would read `-t 0` as
        // no limit).
        if (duration <= TimeSpan.Zero)
            throw new PipelineException("Transcode failed. The clip is empty");
        // InvariantCulture keeps '.' as the decimal point, so start 10.5 s and duration 15 s give
        // "-ss 10.5 -t 15".
        var range = string.Create(CultureInfo.InvariantCulture, $"-ss {start.TotalSeconds} -t {duration.TotalSeconds}");
        var size = $"{width}x{height}";
        var rate = frameRate.ToString(CultureInfo.InvariantCulture);

        m_logger.Log(LogSeverity.Debug, $"Overlaying {sourceFilePath} ({size} at {rate} fps), {start} + {duration}", nameof(OverlayAsync));

        compositor.UpdateDimensions(new Size(width, height));

        // -ss before -i seeks the input, and only the first video stream is written to stdout as
        // raw BGRA.
        using var decoder = Start($"-nostdin -v error {range} -i \"{sourceFilePath}\" -map 0:v:0 -f rawvideo -pix_fmt bgra -");
        // Raw input carries no size or rate, so both are given; the second input is the source cut
        // to the same range for audio, "1:a?" lets a source without audio pass, and -shortest ends
        // at the shorter stream.
        using var encoder = Start($"-v error -y -f rawvideo -pix_fmt bgra -s {size} -r {rate} -i - {range} -i \"{sourceFilePath}\" " +
            $"-map 0:v:0 -map 1:a? -c:v libx264 -pix_fmt yuv420p -c:a aac -shortest \"{outputFilePath}\"");
        // Both error streams are drained from the start, and not cancelled, so their text is still
        // there for the failure messages.
        var decoderErrors = decoder.StandardError.ReadToEndAsync(CancellationToken.None);
        var encoderErrors = encoder.StandardError.ReadToEndAsync(CancellationToken.None);

        // Cancelling ends both programs, so a run waiting on one of them ends too.
        using var cancellation = cancellationToken.Register(() => { Kill(decoder); Kill(encoder); });
        // One BGRA frame is four bytes a pixel: 1920x1080 gives 8,294,400 bytes, and this one
        // buffer is reused for every frame.
        var frame = new byte[width * height * 4];
        // Pinned so its address stays fixed while RenderFrame draws through it; freed in finally.
        var handle = GCHandle.Alloc(frame, GCHandleType.Pinned);
        try
        {
            var input = decoder.StandardOutput.BaseStream;
            var output = encoder.StandardInput.BaseStream;
            for (var index = 0; ; index++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var read = 0;
                // A read may return fewer bytes than asked, so this loops until a whole frame is
                // filled or the output ends.
                while (read < frame.Length)
                {
                    var count = await input.ReadAsync(frame.AsMemory(read), cancellationToken).ConfigureAwait(false);
                    if (count == 0)
                        break;
                    read += count;
                }
                // End of the decoder's output, or a partial last frame, ends the loop; partial
                // bytes are dropped.
                if (read < frame.Length)
                    break;

                // Index 45 at 30 fps is 1.5 s; with start 10 s, CurrentFrameTime becomes 11.5 s.
                var frameTime = TimeSpan.FromSeconds(index / frameRate);
                m_currentFrameTime.Value = start.Add(frameTime);
                RenderFrame(handle.AddrOfPinnedObject(), width, height, compositor);

                await output.WriteAsync(frame, cancellationToken).ConfigureAwait(false);
                // 1.5 s of a 15 s clip reports 0.1, capped at 1.
                progress.Report(duration > TimeSpan.Zero ? System.Math.Min(1, frameTime / duration) : 0);
            }
            // Closing stdin tells the encoder the input has ended, so it can finish the file and
            // exit.
            output.Close();
            await decoder.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
            await encoder.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (Exception e) when (e is OperationCanceledException || e is IOException)
        {
            Kill(decoder);
            Kill(encoder);
            // When cancellation caused the failure, it surfaces as OperationCanceledException
            // rather than a pipeline error.
            cancellationToken.ThrowIfCancellationRequested();
            if (e is OperationCanceledException)
                throw;
            // Any other pipe failure carries both programs' error text; the killed processes let
            // those reads complete.
            throw new PipelineException($"Transcode failed. {await encoderErrors}{await decoderErrors}", e);
        }
        finally
        {
            handle.Free();
        }

        if (decoder.ExitCode != 0 || encoder.ExitCode != 0)
            throw new PipelineException($"Transcode failed. Code: {decoder.ExitCode}/{encoder.ExitCode} {await decoderErrors}{await encoderErrors}");
        // The last frame reports less than 1, so completion is reported here.
        progress.Report(1);
    }

    /// <summary>
    /// The frame's BGRA buffer is wrapped for the drawing only; overlays are re-rendered only when
    /// dirty, then drawn onto the frame.
    /// </summary>
    private void RenderFrame(IntPtr bufferPtr, int width, int height, IOverlayCompositor<ICanvas> compositor)
    {
        // Disposed when the method returns, before the frame is written on.
        using var bitmap = m_bitmapFromBufferFactory(width, height, ColorEncoding.BGRA8888, bufferPtr);
        using var surface = bitmap.CreateCanvas();

        compositor.RenderOverlaysIfDirty();
        compositor.Compose(surface);
    }

    /// <summary>
    /// Runs ffprobe with key=value lines such as "width=1920", "avg_frame_rate=30000/1001" and
    /// "duration=12.5".
    /// </summary>
    private static async Task<(int Width, int Height, double FrameRate, TimeSpan Duration)> ProbeAsync(string path, CancellationToken cancellationToken)
    {
        Process probe;
        try
        {
            probe = Process.Start(new ProcessStartInfo("ffprobe", $"-v error -select_streams v:0 -show_entries stream=width,height,avg_frame_rate:format=duration -of default=nw=1 \"{path}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            })!;
        }
        catch (Exception e)
        {
            throw new PipelineException("The ffprobe program could not be started", e);
        }
        using (probe)
        {
            // Output is read to the end before waiting for exit, so a full pipe cannot stall
            // ffprobe.
            var text = await probe.StandardOutput.ReadToEndAsync(cancellationToken).ConfigureAwait(false);
            await probe.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
            // GroupBy keeps the first value when a key repeats.
            var values = text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(line => line.Split('=', 2))
                .Where(pair => pair.Length == 2)
                .GroupBy(pair => pair[0])
                .ToDictionary(group => group.Key, group => group.First()[1]);
            if (probe.ExitCode != 0 || !values.TryGetValue("width", out var width) || !values.TryGetValue("height", out var height))
                throw new PipelineException("Could not read input video file");

            // "30000/1001" gives 29.97; a missing rate defaults to 30/1, and "0/0" gives NaN,
            // which the check below replaces with 30.
            var rate = values.GetValueOrDefault("avg_frame_rate", "30/1").Split('/');
            var frameRate = double.Parse(rate[0], CultureInfo.InvariantCulture) / (rate.Length > 1 ? double.Parse(rate[1], CultureInfo.InvariantCulture) : 1);
            if (!double.IsFinite(frameRate) || frameRate <= 0)
                frameRate = 30;
            // A missing or unparsable duration leaves 0 s; without a clip range the duration is
            // then not positive and the run fails as an empty clip.
            _ = double.TryParse(values.GetValueOrDefault("duration"), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds);
            return (int.Parse(width, CultureInfo.InvariantCulture), int.Parse(height, CultureInfo.InvariantCulture), frameRate, TimeSpan.FromSeconds(seconds));
        }
    }

    /// <summary>
    /// All three streams are redirected; a failure to start ffmpeg becomes a PipelineException.
    /// </summary>
    private static Process Start(string arguments)
    {
        try
        {
            return Process.Start(new ProcessStartInfo("ffmpeg", arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            })!;
        }
        catch (Exception e)
        {
            throw new PipelineException("The ffmpeg program could not be started", e);
        }
    }

    private static void Kill(Process process)
    {
        // Kills the whole process tree; InvalidOperationException, raised when the process has
        // already exited, is ignored so the cancellation callback and the catch block can both
        // call this.
        try { process.Kill(true); } catch (InvalidOperationException) { }
    }
}
