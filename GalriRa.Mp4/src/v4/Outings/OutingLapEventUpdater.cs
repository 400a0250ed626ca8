/*
 * Adds lap and racing segment event groups to an outing. The outing lap event service generates
 * them from the outing's type tag and the beacon timestamps gathered in the updater cache.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.DataAccess.Services;
using GalriRa.Mp4.Outings;
using Qualefen.Extensions;
using System;

namespace GalriRa.Mp4.v4.Outings
{
    /// <inheritdoc/>
    public class OutingLapEventUpdater : IOutingLapEventUpdater
    {
        private readonly IOutingLapEventService m_outingLapEventService;

        /// <summary>
        /// Initialises a new instance of the <see cref="OutingLapEventUpdater"/> class.
        /// </summary>
        /// <param name="outingLapEventService">The <see cref="IOutingLapEventService"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// outingLapEventService is null.
        /// </exception>
        public OutingLapEventUpdater(IOutingLapEventService outingLapEventService)
        {
            m_outingLapEventService = outingLapEventService.ThrowIfNull(nameof(outingLapEventService));
        }

        /// <inheritdoc/>
        public void Update(IOuting outing, IOutingUpdaterCache outingUpdaterCache)
        {
            // The outing's current TypeTag goes to the service, so the groups that are generated
            // depend on the type set on the outing before this call.
            outing.ThrowIfNull(nameof(outing));
            outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));

            (IEventGroup? lapEventGroup, IEventGroup? racingSegmentsEventGroup) lazyEventGroups =
                m_outingLapEventService.GenerateFromBeaconTimestamps(outing.TypeTag, outingUpdaterCache.BeaconTimestamps);
            (IEventGroup? lapsEventGroup, IEventGroup? racingSegmentsEventGroup) = lazyEventGroups;

            // Nothing is added when the service produced neither group.
            if (lapsEventGroup is not null || racingSegmentsEventGroup is not null)
            {
                // The TryAdd results are discarded, so a group the collection refuses is skipped
                // without error.
                _ = outing.EventGroups.TryAdd(lazyEventGroups.lapEventGroup!);
                _ = outing.EventGroups.TryAdd(lazyEventGroups.racingSegmentsEventGroup!);
            }
        }
    }
}
