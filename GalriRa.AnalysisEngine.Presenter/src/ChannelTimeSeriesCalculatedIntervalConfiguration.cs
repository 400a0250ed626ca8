namespace GalriRa.AnalysisEngine.Presenter
{
    using System;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Tags.Schema;

    /// <summary>
    /// Defines a channel with specific data at a specified unit for a calculated interval.
    /// </summary>
    public class ChannelTimeSeriesCalculatedIntervalConfiguration : ChannelTimeSeriesConfigurationBase,
        IChannelTimeSeriesCalculatedIntervalConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelTimeSeriesCalculatedIntervalConfiguration" /> class.
        /// </summary>
        /// <param name="tag">The channel to display data from. </param>
        /// <param name="aliasedTag">The name to assign the channel to distinguish it from its original tag name.</param>
        /// <param name="scope">An expression to be value which defines the range of the variability scope.</param>
        /// <param name="intervalCalculator">
        /// A delegate which takes the duration of the scope and calculates the interval.
        /// </param>
        /// <param name="unitTag">The unit of measurement to apply to the channel.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="tag" /> is <see langword="null" />.
        /// <br /> - or - <br />
        /// <paramref name="aliasedTag" /> is <see langword="null" />.
        /// <br /> - or - <br />
        /// <paramref name="intervalCalculator" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="tag" /> is empty.
        /// <br /> - or - <br />
        /// <paramref name="tag" /> consists only of white-space characters.
        /// <br /> - or - <br />
        /// <paramref name="aliasedTag" /> is empty.
        /// <br /> - or - <br />
        /// <paramref name="aliasedTag" /> consists only of white-space characters.
        /// </exception>
        public ChannelTimeSeriesCalculatedIntervalConfiguration(
            string tag,
            string aliasedTag,
            INotifiableValue<ITimeRange> scope,
            Func<TimeSpan, TimeSpan> intervalCalculator,
            UnitTag unitTag)
            : base(tag, aliasedTag, scope, unitTag)
        {
            // The calculator takes part in equality and hashing, so it must not be null.
            IntervalCalculator = intervalCalculator ?? throw new ArgumentNullException(nameof(intervalCalculator));
        }

        /// <summary>
        /// Gets a delegate which takes the duration of the scope and calculates the interval.
        /// </summary>
        public Func<TimeSpan, TimeSpan> IntervalCalculator { get; }

        /// <inheritdoc cref="IChannelTimeSeriesCalculatedIntervalConfiguration.Equals(IChannelTimeSeriesCalculatedIntervalConfiguration)"/>
        public bool Equals(IChannelTimeSeriesCalculatedIntervalConfiguration other) => Equals((object) other);

        /// <summary>
        /// Determines whether the specified <see cref="ChannelTimeSeriesCalculatedIntervalConfiguration" />
        /// is equal to the current <see cref="ChannelTimeSeriesCalculatedIntervalConfiguration" />.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object  is equal to the current object;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(ChannelTimeSeriesCalculatedIntervalConfiguration other) => Equals((object) other);

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Delegate equality compares target and method. Two separately created lambdas with
            // identical bodies can therefore be unequal, which gives them separate cache entries.
            return obj is IChannelTimeSeriesCalculatedIntervalConfiguration other
                && base.Equals(obj)
                && IntervalCalculator.Equals(other.IntervalCalculator);
        }

        /// <inheritdoc />
        public override int GetHashCode() => base.GetHashCode() ^ IntervalCalculator.GetHashCode();
    }
}
