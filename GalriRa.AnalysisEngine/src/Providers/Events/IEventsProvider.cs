/*
 * A named source of events that can be invalidated. It streams events asynchronously, with or
 * without a time range, and finds the event nearest to a given time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Events;

public interface IEventsProvider : IInvalidatable
{
    string Name { get; }

    IAsyncEnumerable<IEvent> GetEventsAsync(ITimeRange range, CancellationToken cancellationToken = default);
    /// <summary>
    /// Same stream with no range argument.
    /// </summary>
    IAsyncEnumerable<IEvent> GetEventsAsync(CancellationToken cancellationToken = default);
    IAsyncEnumerable<IEvent> GetImplicitEventsAsync(ITimeRange range, CancellationToken cancellationToken = default);

    /// <summary>
    /// The forwards flag sets which way the search runs from time. The search can be limited to
    /// range.
    /// </summary>
    ValueTask<IEvent> GetNearestEventAsync(
        TimeSpan time,
        bool forwards,
        ITimeRange range,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Same nearest-event search with no range argument.
    /// </summary>
    ValueTask<IEvent> GetNearestEventAsync(
        TimeSpan time,
        bool forwards,
        CancellationToken cancellationToken = default);
}
