namespace GalriRa.DataAccess
{
    /// <summary>
    /// A timestamped channel value of type <typeparamref name="T"/>.
    /// </summary>
    public class ChannelReading<T> : IChannelReading<T> where T : struct
    {
        public ChannelReading(T value, TimeSpan timestamp)
        {
            Value = value;
            Timestamp = timestamp;
        }

        /// <summary>
        /// For readings that read their value and timestamp from a stream after construction.
        /// </summary>
        protected ChannelReading()
        {
        }

        public TimeSpan Timestamp { get; protected set; }

        public object BoxedValue => Value;

        public T Value { get; protected set; }
    }

    public class ChannelReadingFactory : IChannelReadingFactory
    {
        public IChannelReading<T> Create<T>(T value, TimeSpan timestamp) where T : struct => new ChannelReading<T>(value, timestamp);
    }
}
