/*
 * Declares a disposable export service that writes an outing with a chosen overlay group to a path
 * and reports progress as a double through a callback.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.Services;

public interface IExportService : IDisposable
{
    /// <summary>
    /// The time range defaults to null, and the export can be cancelled through the token.
    /// </summary>
    Task OverlayAsync(IOuting outing,
                      OverlayGroupTag overlayGroupTag,
                      string exportPath,
                      Action<double> progressUpdate,
                      ITimeRange? timeRange = default,
                      CancellationToken cancellationToken = default);
}
