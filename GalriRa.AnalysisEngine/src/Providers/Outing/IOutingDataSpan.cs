/*
 * A view of one outing's data with a settable time cursor, an observable range, sub-range and
 * channel data domain, and events for cursor changes and cursor sync. Its members can sync the
 * cursor or mark the cursor's sync state invalid.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.Geo.Tracks;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing;

/// <summary>
/// Valid is 0, so a default CursorSyncState value is Valid.
/// </summary>
public enum CursorSyncState
{
    Valid = 0,
    Invalid = 1
}

public interface IOutingDataSpan
{
    IOutingDataProvider OutingDataProvider { get; }

    IOuting Outing { get; }

    TimeSpan Cursor { get; set; }

    CursorSyncState CursorSyncState { get; }
    event EventHandler<CursorSyncState> CursorSyncStateChanged;

    INotifiableValue<IChannelDataDomain> ChannelDataDomain { get; }
    bool HasChannelDataDomain { get; }
    INotifiableValue<ITimeRange> Range { get; }
    INotifiableValue<ITimeRange> SubRange { get; }

    event EventHandler<TimeSpan> CursorChanged;

    /// <summary>
    /// Needs the domain configuration as a notifiable value, a track definition and an isDatum
    /// flag. Unlike in the data domain factory, isDatum has no default here.
    /// </summary>
    Task InitializeAsync(
        INotifiableValue<IChannelDataDomainConfiguration> channelDataDomainConfiguration,
        ITrackDefinition trackDefinition,
        bool isDatum,
        CancellationToken cancellationToken = default);

    bool ContainsOuting(IOuting outing);

    /// <summary>
    /// Browsable(false) hides this member and the sync members after it from property grids.
    /// </summary>
    [Browsable(false)]
    Task ApplyTrackAndUpdateRangeAsync(
        ITrackDefinition trackDefinition,
        CancellationToken cancellationToken = default);

    [Browsable(false)]
    void SyncCursor(TimeSpan updatedValue);

    [Browsable(false)]
    event EventHandler CursorSynced;

    [Browsable(false)]
    void MarkCursorSyncStateInvalid();
}
