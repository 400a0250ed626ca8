/*
 * Produces paired lap-start and lap-end event groups from beacon timestamps, choosing behaviour by
 * outing type tag or, in the obsolete overload, by track type.
 */
using GalriRa.DataAccess.Documents;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Services
{
    public interface IOutingLapEventService
    {
        [Obsolete("Use OutingTypeTag instead.")]
        (IEventGroup lapStarts, IEventGroup lapEnds) GenerateFromBeaconTimestamps(OutingTrackType trackType, IReadOnlyList<TimeSpan> beaconTimestamps);

        (IEventGroup lapStarts, IEventGroup lapEnds) GenerateFromBeaconTimestamps(OutingTypeTag outingTypeTag, IReadOnlyList<TimeSpan> beaconTimestamps);
    }
}
