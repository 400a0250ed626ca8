using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.Tracks
{
    /// <summary>
    /// Provides a convenient routine for updating a given <see cref="PathEntry"/> of a <see cref="ITrack"/>
    /// </summary>
    /// <remarks>
    /// <para>This basically centralises the various points an update operation is triggered ...</para>
    /// </remarks>
    public interface ITrackUpdater
    {
        /// <summary>
        /// Assigns trackId to the outing; a null id clears the outing's track.
        /// </summary>
        Task TryUpdateOutingTrackAsync(Guid? trackId, IOuting outing, bool updateToTrackModeWhenOutingInAnalysis = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Applies the same track update to every outing given.
        /// </summary>
        Task TryUpdateOutingTrackAsync(Guid? trackId, IEnumerable<IOuting> outings, bool updateToTrackModeWhenOutingInAnalysis = false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Replaces the track's definition and persists the change.
        /// </summary>
        Task UpdateTrackAsync(ITrack track, Geo.Tracks.ITrackDefinition trackDefinition, CancellationToken cancellationToken = default);

        /// <summary>
        /// Notifies the updater that an outing using this track was deleted.
        /// </summary>
        void OutingDeleted(Guid trackId);

        /// <summary>
        /// Raised with old and new track ids when an outing's track changes; either may be null.
        /// </summary>
        event EventHandler<Qualefen.ValueChangedEventArgs<Guid?>> OutingsTrackChanged;
    }
}
