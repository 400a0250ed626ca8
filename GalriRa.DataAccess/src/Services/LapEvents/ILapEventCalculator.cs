using GalriRa.DataAccess.Documents;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Services.LapEvents
{
    /// <summary>
    /// Turns beacon timestamps into timed events for one outing type. Each result is a start
    /// timestamp with its duration.
    /// </summary>
    public interface ILapEventCalculator
    {
        /// <summary>
        /// Gets the outing track type that this lap event calculator is associated with.
        /// </summary>
        [Obsolete("Use TypeTag instead.")]
        OutingTrackType TrackType { get; }
        /// <summary>
        /// The outing type this calculator handles, which replaces the obsolete TrackType.
        /// </summary>
        OutingTypeTag OutingTypeTag { get; }

        /// <summary>
        /// Gets the noun used to describe an event produced by this calculator. 
        /// </summary>
        string Noun { get; }

        /// <summary>
        /// Calculates lap/sector events from beacon timestamps.
        /// </summary>
        IEnumerable<(TimeSpan Start, TimeSpan End)> Calculate(IReadOnlyList<TimeSpan> beaconTimestamps);
    }
}
