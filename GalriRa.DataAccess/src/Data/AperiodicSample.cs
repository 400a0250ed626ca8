/*
 * Immutable pairing of a sample's time offset with its value; both are fixed at construction.
 */
using System;

namespace GalriRa.DataAccess.Data
{
    public class AperiodicSample<T> : IAperiodicSample<T> where T : struct
    {
        public AperiodicSample(TimeSpan timestamp, T value)
        {
            Timestamp = timestamp;
            Value = value;
        }

        public TimeSpan Timestamp { get; }

        public T Value { get; }
    }
}
