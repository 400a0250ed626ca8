/*
 * Classifies an outing as none, circuit or autocross and writes the result back through
 * UpdateTypeTag, which is called once on every path. Beacon timestamps and cached latitude and
 * longitude readings come from the updater cache, and the outing supplies its source tag and its
 * GPS channels. With at least two beacons, the positions at the first two beacon times are
 * compared: start and finish far apart mean autocross, close together mean a circuit.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Geo.Geodetics;
using GalriRa.Mp4.Outings;
using GalriRa.Tags;
using Qualefen.Extensions;
using System;
using System.Linq;

namespace GalriRa.Mp4.v4.Outings
{
    /// <inheritdoc/>
    public class OutingTrackTypeUpdater : IOutingTrackTypeUpdater
    {
        private const string s_latitudeChannelTag = "com.qualefen.channel.latitude";
        private const string s_longitudeChannelTag = "com.qualefen.channel.longitude";
        private const string s_noneOutingTypeTag = "com.qualefen.outingtype.none";
        private const string s_circuitOutingTypeTag = "com.qualefen.outingtype.circuit";
        private const string s_autocrossOutingTypeTag = "com.qualefen.outingtype.autocross";
        /// <summary>
        /// The threshold is strict and uses the distance calculator's units, so a distance of
        /// exactly 25 still counts as a circuit.
        /// </summary>
        private const double s_autocrossDistanceThreshold = 25;

        private readonly IDistanceCalculator m_distanceCalculator;
        private readonly GpsPointWithoutAltitudeFactory m_pointFactory;

        /// <summary>
        /// Initialises a new instance of the <see cref="OutingTrackTypeUpdater"/> class.
        /// </summary>
        /// <param name="distanceCalculator">A <see cref="IDistanceCalculator"/>.</param>
        /// <param name="pointFactory">A factory for <see cref="GpsPointWithoutAltitude"/> objects.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when distanceCalculator or pointFactory are null.
        /// </exception>
        public OutingTrackTypeUpdater(IDistanceCalculator distanceCalculator, GpsPointWithoutAltitudeFactory pointFactory)
        {
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
            m_pointFactory = pointFactory.ThrowIfNull(nameof(pointFactory));
        }

        /// <inheritdoc/>
        public void Update(IOuting outing, IOutingUpdaterCache outingUpdaterCache)
        {
            outing.ThrowIfNull(nameof(outing));
            outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));

            var outingTypeTag = (OutingTypeTag)s_noneOutingTypeTag;

            // With no beacons the outing is typed none before any other check, even when the
            // source is Pdr1.
            bool noBeaconTimestamps = !outingUpdaterCache.BeaconTimestamps.Any();
            if (noBeaconTimestamps)
            {
                outing.UpdateTypeTag(outingTypeTag);
                return;
            }

            // Pdr1 outings that have beacons are typed circuit without looking at any GPS data.
            if (outing.SourceTag == OutingSourceTags.Pdr1)
            {
                outing.UpdateTypeTag((OutingTypeTag)s_circuitOutingTypeTag);
                return;
            }

            (bool success, IChannel? latitudeChannel) = outing.Channels.TryGet(s_latitudeChannelTag);
            // Both GPS channels are needed to derive positions; if either is missing, the type is
            // none.
            bool hasNoLatitudeChannel = !success;
            if (hasNoLatitudeChannel)
            {
                outing.UpdateTypeTag(outingTypeTag);
                return;
            }

            (bool longitudeFound, IChannel? longitudeChannel) = outing.Channels.TryGet(s_longitudeChannelTag);
            bool hasNoLongitudeChannel = !longitudeFound;
            if (hasNoLongitudeChannel)
            {
                outing.UpdateTypeTag(outingTypeTag);
                return;
            }

            // With one beacon there is no second position to compare, so the outing is typed
            // circuit without a distance check.
            bool hasOnlyOneBeaconTimestamp = outingUpdaterCache.BeaconTimestamps.Count == 1;
            if (hasOnlyOneBeaconTimestamp)
            {
                outing.UpdateTypeTag((OutingTypeTag)s_circuitOutingTypeTag);
                return;
            }

            // Only the first two beacons are compared; any later beacon has no effect on the type.
            TimeSpan firstBeaconTimestamp = outingUpdaterCache.BeaconTimestamps[0];
            TimeSpan secondBeaconTimestamp = outingUpdaterCache.BeaconTimestamps[1];

            (bool derivedFirstPoint, IGpsPoint? firstPoint) = TryCreatePoint(
                firstBeaconTimestamp,
                latitudeChannel!,
                longitudeChannel!,
                outingUpdaterCache.LatitudeChannelReadings,
                outingUpdaterCache.LongitudeChannelReadings);
            // If either position cannot be resolved from the cached readings, the type falls back
            // to none.
            if (!derivedFirstPoint)
            {
                outing.UpdateTypeTag(outingTypeTag);
                return;
            }

            (bool derivedSecondPoint, IGpsPoint? secondPoint) = TryCreatePoint(
                secondBeaconTimestamp,
                latitudeChannel!,
                longitudeChannel!,
                outingUpdaterCache.LatitudeChannelReadings,
                outingUpdaterCache.LongitudeChannelReadings);
            if (!derivedSecondPoint)
            {
                outing.UpdateTypeTag(outingTypeTag);
                return;
            }

            // Example: beacon positions 10 apart give circuit, and positions 40 apart give
            // autocross.
            outingTypeTag = m_distanceCalculator.CalculateDistance(secondPoint!, firstPoint!) > s_autocrossDistanceThreshold
                ? (OutingTypeTag)s_autocrossOutingTypeTag
                : (OutingTypeTag)s_circuitOutingTypeTag;
            outing.UpdateTypeTag(outingTypeTag);
        }

        /// <summary>
        /// Looks up latitude and then longitude at the beacon time from exact or nearest calibrated
        /// readings and builds a point only if both lookups succeed; the longitude lookup is
        /// skipped when the latitude lookup fails.
        /// </summary>
        private (bool success, IGpsPoint? point) TryCreatePoint(
            TimeSpan beaconTimestamp,
            IChannel latitudeChannel,
            IChannel longitudeChannel,
            IReadingAtTimestampRepository latitudeChannelReadings,
            IReadingAtTimestampRepository longitudeChannelReadings)
        {
            IGpsPoint? point = null;
            var (success, latitudeReadingValue) = latitudeChannelReadings.TryGetExactOrNearestCalibratedValue(beaconTimestamp, latitudeChannel);
            if (success)
            {
                (bool longitudeSuccess, double longitudeReadingValue) = longitudeChannelReadings.TryGetExactOrNearestCalibratedValue(beaconTimestamp, longitudeChannel);
                if (longitudeSuccess)
                {
                    point = m_pointFactory.Invoke(
                        latitudeReadingValue,
                        latitudeChannel.UnitTag,
                        longitudeReadingValue,
                        longitudeChannel.UnitTag);
                }
            }

            // Success comes from whether a point was built, so a null from the point factory also
            // counts as failure.
            return (point is not null, point);
        }
    }
}
