/*
 * Contract for overlaying a layout onto a source video and writing an output file, with progress
 * reporting, an optional clip time range and cancellation, plus a notifiable CurrentFrameTime.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.Overlays.Layout;
using Qualefen.Data;

namespace GalriRa.Overlays;

public interface IVideoOverlayer
{
    Task OverlayAsync(
        string sourceFilePath,
        string outputFilePath,
        IOverlayLayoutContainer layout,
        IProgress<double> progress,
        ITimeRange clipTimeRange = null,
        CancellationToken cancellationToken = default);

    IReadOnlyNotifiableValue<TimeSpan> CurrentFrameTime { get; }
}
