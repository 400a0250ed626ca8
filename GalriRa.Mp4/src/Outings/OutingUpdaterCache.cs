/*
 * Sorts readings met while a recording is read into three stores: a list of beacon timestamps and
 * two timestamp-keyed repositories, one for latitude and one for longitude. TryAdd chooses the
 * store from the reading's channel tag. AddLatitude and AddLongitude skip tag matching and write
 * straight into their repository. The properties expose the same live objects that the add methods
 * fill.
 */
using System;
using System.Collections.Generic;
using Qualefen.Extensions;
using Qualefen.Logging;
using GalriRa.DataAccess;
using GalriRa.Tags;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// A default implementation of <see cref="IOutingUpdaterCache"/>.
    /// </summary>
    public class OutingUpdaterCache : IOutingUpdaterCache
    {
        private readonly ILogger m_logger;

        private const string s_beaconChannelTag = "com.qualefen.channel.beacon";

        /// <summary>
        /// These tags are matched alongside the ChannelTags GPS values, so either form of a
        /// coordinate tag lands in the same repository.
        /// </summary>
        private const string s_latitudeChannelTag = "com.qualefen.channel.latitude";

        private const string s_longitudeChannelTag = "com.qualefen.channel.longitude";

        /// <summary>
        /// Filled in arrival order with no sorting or duplicate check, and BeaconTimestamps hands
        /// out this same list.
        /// </summary>
        private readonly List<TimeSpan> m_beaconTimestamps = new List<TimeSpan>();

        /// <summary>
        /// Initialises an instance of the <see cref="OutingUpdaterCache"/> class. 
        /// </summary>
        /// <param name="readingAtTimestampRepositoryFactory">A factory that can create instances of <see cref="IReadingAtTimestampRepository"/>.</param>
        /// <param name="logger">An <see cref="ILogger"/> instance.</param>
        public OutingUpdaterCache(Func<IReadingAtTimestampRepository> readingAtTimestampRepositoryFactory, ILogger logger)
        {
            m_logger = logger.ThrowIfNull(nameof(logger));
            readingAtTimestampRepositoryFactory.ThrowIfNull(nameof(readingAtTimestampRepositoryFactory));
            // The factory is called once for each coordinate, so latitude and longitude each get
            // their own repository as long as the factory returns a new one per call.
            LatitudeChannelReadings = readingAtTimestampRepositoryFactory.Invoke();
            LongitudeChannelReadings = readingAtTimestampRepositoryFactory.Invoke();
        }

        /// <inheritdoc />
        public IReadOnlyList<TimeSpan> BeaconTimestamps => m_beaconTimestamps;

        /// <inheritdoc />
        public IReadingAtTimestampRepository LatitudeChannelReadings { get; }

        /// <inheritdoc />
        public IReadingAtTimestampRepository LongitudeChannelReadings { get; }

        /// <inheritdoc />
        public void TryAdd(string tag, IChannelReading reading)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            reading.ThrowIfNull(nameof(reading));

            // Tags are compared with ordinal, case-sensitive equality, and a tag matching none of
            // the branches is ignored without a log entry.
            if (tag == s_beaconChannelTag)
            {
                // Zero timestamps fail this test as well as negative ones, and both are dropped.
                if (reading.Timestamp > TimeSpan.Zero)
                {
                    m_beaconTimestamps.Add(reading.Timestamp);
                }
                else
                {
                    m_logger.Log(LogSeverity.Warning, $"Received and discarded a negative beacon timestamp: {reading.Timestamp}");
                }
            }
            else if (tag == ChannelTags.GpsLatitude.Value || tag == s_latitudeChannelTag)
            {
                // AddOrUpdate keys by timestamp, so a later reading at an existing timestamp
                // replaces the earlier one.
                LatitudeChannelReadings.AddOrUpdate(reading);
            }
            else if (tag == ChannelTags.GpsLongitude.Value || tag == s_longitudeChannelTag)
            {
                LongitudeChannelReadings.AddOrUpdate(reading);
            }
        }

        /// <inheritdoc />
        public void AddLatitude(IChannelReading reading)
        {
            reading.ThrowIfNull(nameof(reading));
            LatitudeChannelReadings.AddOrUpdate(reading);
        }

        /// <inheritdoc />
        public void AddLongitude(IChannelReading reading)
        {
            reading.ThrowIfNull(nameof(reading));
            LongitudeChannelReadings.AddOrUpdate(reading);
        }
    }
}
