namespace GalriRa.AnalysisEngine.Presenter
{
    using System;
    using Qualefen.Data;
    using Tags.Schema;

    /// <summary>
    /// Defines the configuration for a time series channel
    /// </summary>
    public class ChannelTimeSeriesIntervalConfiguration : ChannelTimeSeriesConfigurationBase, IChannelTimeSeriesIntervalConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelTimeSeriesIntervalConfiguration" /> class.
        /// </summary>
        /// <param name="tag">The channel to display data from. </param>
        /// <param name="aliasedTag">The name to assign the channel to distinguish it from its original tag name.</param>
        /// <param name="scope">An expression to be value which defines the range of the variability scope.</param>
        /// <param name="interval">The time between measurements.</param>
        /// <param name="unitTag">The unit of measurement to apply to the channel.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tag" /> is <see langword="null" />.</exception>
        public ChannelTimeSeriesIntervalConfiguration(string tag,
            string aliasedTag,
            INotifiableValue<ITimeRange> scope,
            TimeSpan interval,
            UnitTag unitTag)
            : base(tag, aliasedTag, scope, unitTag)
        {
            // The interval is not validated, so zero or negative values are kept as given.
            Interval = interval;
        }

        /// <summary>
        /// Gets the time between snapshot measurements.
        /// </summary>
        public TimeSpan Interval { get; }

        /// <inheritdoc cref="IChannelTimeSeriesIntervalConfiguration.Equals(IChannelTimeSeriesIntervalConfiguration)"/>
        public bool Equals(IChannelTimeSeriesIntervalConfiguration other) => Equals((object) other);

        /// <summary>
        /// Determines whether the specified <see cref="ChannelTimeSeriesIntervalConfiguration" />
        /// is equal to the current <see cref="ChannelTimeSeriesIntervalConfiguration" />.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object  is equal to the current object;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(ChannelTimeSeriesIntervalConfiguration other) => Equals((object) other);

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Derived checks run after base.Equals, so Tag, Scope and UnitTag must match before
            // Interval is compared.
            return obj is IChannelTimeSeriesIntervalConfiguration other && base.Equals(obj)
                                                                        && Interval == other.Interval;
        }

        /// <inheritdoc />
        public override int GetHashCode() => base.GetHashCode() ^ Interval.GetHashCode();
    }
}
