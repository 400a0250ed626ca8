/*
 * Keeps channel readings in a dictionary sorted by timestamp and turns their raw values into
 * calibrated doubles on request. For each calibration, a record is built from the channel's gain,
 * offset, calibrated data type and unit tag, and the calibrator receives it with the reading's
 * boxed value. The nearest-value lookup tries the exact key first. Failing that, it checks the
 * stored keys on either side of the requested time and keeps whichever is closer and within the
 * allowed number of channel intervals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Qualefen.Extensions;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// A default implementation of <see cref="IReadingAtTimestampRepository"/> that assumes no duplicate <see cref="TimeSpan"/>
    /// instances will be added as keys to the repository.
    /// </summary>
    public class ReadingAtTimestampRepository : IReadingAtTimestampRepository
    {
        private readonly ICalibrator m_calibrator;
        private readonly CalibrationRecordFactoryWithUnit m_calibrationRecordFactory;

        /// <summary>
        /// The sorted key order is what allows the nearest-value lookup to binary-search a copy of
        /// the keys.
        /// </summary>
        private readonly SortedDictionary<TimeSpan, IChannelReading> m_readings = new SortedDictionary<TimeSpan, IChannelReading>();

        private const int s_notFoundIndex = -1;

        /// <summary>
        /// Initialises an instance of the <see cref="ReadingAtTimestampRepository"/> class.
        /// </summary>
        /// <param name="calibrator">An <see cref="ICalibrator"/> instance.</param>
        /// <param name="calibrationRecordFactory">A factory that can create instances of <see cref="ICalibrationRecord"/>.</param> 
        public ReadingAtTimestampRepository(ICalibrator calibrator, CalibrationRecordFactoryWithUnit calibrationRecordFactory)
        {
            m_calibrator = calibrator.ThrowIfNull(nameof(calibrator));
            m_calibrationRecordFactory = calibrationRecordFactory.ThrowIfNull(nameof(calibrationRecordFactory));
        }

        /// <inheritdoc />
        public void AddOrUpdate(IChannelReading reading)
        {
            reading.ThrowIfNull(nameof(reading));
            m_readings[reading.Timestamp] = reading;
        }

        /// <inheritdoc />
        public (bool Success, double Value) TryGetExactOrNearestCalibratedValue(TimeSpan timestamp, IChannel channel, int allowedNumberOfIntervals = 1)
        {
            channel.ThrowIfNull(nameof(channel));
            double calibratedValue = 0;

            // When there is no exact key and the store is empty, reading stays null and the method
            // returns (false, 0).
            if (!m_readings.TryGetValue(timestamp, out IChannelReading reading) && m_readings.Count > 0)
            {
                // The keys are copied into a new list on every call that misses an exact match.
                var sortedTimestamps = new List<TimeSpan>(m_readings.Keys);
                // The exact key is absent, so BinarySearch returns the complement of the insertion
                // point, and inverting it gives the index of the first later key. For example,
                // with keys 10, 20 and 30 ms and a request at 24 ms, index is 2, which is 30 ms.
                int index = ~sortedTimestamps.BinarySearch(timestamp);

                if (index != s_notFoundIndex)
                {
                    bool isLastIndex = index >= sortedTimestamps.Count;

                    // A request past the last key, such as 35 ms, gives index 3. That index is
                    // pulled back to the final key, and the earlier neighbour is never examined.
                    if (isLastIndex)
                    {
                        index = sortedTimestamps.Count - 1;
                    }

                    TimeSpan bestMatchTimestamp = sortedTimestamps[index];

                    if (IsWithinTolerance(timestamp, bestMatchTimestamp, channel.Interval, allowedNumberOfIntervals))
                    {
                        reading = m_readings[bestMatchTimestamp];
                    }

                    if (!isLastIndex)
                    {
                        // index - 1 is the key just before the requested time. At index 0 there is
                        // no such key, so a request at 5 ms only sees 10 ms.
                        int nextIndex = (index - 1);

                        if (nextIndex != s_notFoundIndex)
                        {
                            TimeSpan nextClosestTimestamp = sortedTimestamps[nextIndex];

                            if (IsWithinTolerance(timestamp, nextClosestTimestamp, channel.Interval, allowedNumberOfIntervals))
                            {
                                IChannelReading nextClosestReading = m_readings[nextClosestTimestamp];

                                if (reading is not null)
                                {
                                    // If an exact match was not found, but a "closer" match is now available, use the closer match.
                                    long currentBestTicksDelta = Math.Abs(bestMatchTimestamp.Subtract(timestamp).Ticks);
                                    long nextClosestTicksDelta = Math.Abs(nextClosestTimestamp.Subtract(timestamp).Ticks);

                                    // The test is strictly greater, so on a tie the later key
                                    // wins. In the 24 ms example, 30 ms is 6 ms away and 20 ms is
                                    // 4 ms away, so the 20 ms reading is chosen.
                                    if (currentBestTicksDelta > nextClosestTicksDelta)
                                    {
                                        reading = nextClosestReading;
                                    }
                                }
                                else
                                {
                                    // The later key was outside tolerance, so the earlier key is
                                    // used on its own.
                                    reading = nextClosestReading;
                                }
                            }
                        }
                    }
                }
            }

            if (reading is not null)
            {
                (bool Success, double Value) calibrationResult = TryGetCalibratedValue(reading, channel);
                return (Success: calibrationResult.Success, Value: calibrationResult.Value);
            }

            return (Success: false, Value: calibratedValue);
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<TimeSpan, double> GetAllCalibratedValues(IChannel channel)
        {
            channel.ThrowIfNull(nameof(channel));
            // One record serves every reading in the loop, whereas the single-reading path builds
            // a new record per call.
            ICalibrationRecord channelCalibrationRecord = m_calibrationRecordFactory.Invoke(channel.Gain, channel.Offset, channel.CalibratedDataType, channel.UnitTag);
            var calibratedReadings = new Dictionary<TimeSpan, double>();

            foreach (KeyValuePair<TimeSpan, IChannelReading> reading in m_readings)
            {
                (bool Success, double Value) result = TryGetCalibratedValue(reading.Value, channelCalibrationRecord);

                // Readings whose calibration fails are left out, so the result can hold fewer
                // entries than the store. An empty store yields an empty dictionary.
                if (result.Success)
                {
                    calibratedReadings[reading.Key] = result.Value;
                }
            }

            return calibratedReadings;
        }

        private static bool IsWithinTolerance(TimeSpan requestedTimestamp, TimeSpan nearestTimestamp, TimeSpan interval, int allowedNumberOfInterals)
        {
            // Integer division truncates. With a 10 ms interval and one allowed interval, any gap
            // under 20 ms passes and a gap of 20 ms fails. A zero channel interval makes this
            // division throw DivideByZeroException.
            return Math.Abs((requestedTimestamp.Subtract(nearestTimestamp)).Ticks / interval.Ticks) <= allowedNumberOfInterals;
        }

        private (bool Success, double Value) TryGetCalibratedValue(IChannelReading reading, IChannel channel)
        {
            ICalibrationRecord channelCalibrationRecord = m_calibrationRecordFactory.Invoke(channel.Gain, channel.Offset, channel.CalibratedDataType, channel.UnitTag);
            return TryGetCalibratedValue(reading, channelCalibrationRecord);
        }

        private (bool Success, double Value) TryGetCalibratedValue(IChannelReading reading, ICalibrationRecord calibrationRecord)
        {
            // NaN marks failure, and it stays in place when the result is null or is neither a
            // double nor IConvertible.
            double calibratedValue = double.NaN;
            object result = m_calibrator.Calibrate(reading.BoxedValue, calibrationRecord);

            if (result is double calibratedDouble)
            {
                calibratedValue = calibratedDouble;
            }
            else if (result is IConvertible convertible)
            {
                // Any other convertible result, such as an int 42, becomes 42.0 under the
                // invariant culture.
                calibratedValue = convertible.ToDouble(CultureInfo.InvariantCulture);
            }

            // A calibrator that itself returns NaN is also reported as a failure.
            return (Success: !double.IsNaN(calibratedValue), Value: calibratedValue);
        }
    }
}
