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

        public TimeSpan Timestamp { get; }

        public object BoxedValue => Value;

        public T Value { get; }
    }

    public class ChannelReadingFactory : IChannelReadingFactory
    {
        public IChannelReading<T> Create<T>(T value, TimeSpan timestamp) where T : struct => new ChannelReading<T>(value, timestamp);
    }
}
