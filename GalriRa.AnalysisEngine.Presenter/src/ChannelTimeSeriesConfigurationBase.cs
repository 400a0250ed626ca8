namespace GalriRa.AnalysisEngine.Presenter
{
    using System;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Tags.Schema;

    /// <summary>
    /// Shared base for time-series configurations. Equality covers Tag, Scope and UnitTag but not
    /// AliasedTag.
    /// </summary>
    public abstract class ChannelTimeSeriesConfigurationBase : IChannelTimeSeriesConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelTimeSeriesConfigurationBase" /> class.
        /// </summary>
        /// <param name="tag">The channel to display data from. </param>
        /// <param name="aliasedTag">The name to assign the channel to distinguish it from its original tag name.</param>
        /// <param name="scope">An expression to be value which defines the range of the variability scope.</param>
        /// <param name="unitTag">The unit of measurement to apply to the channel.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tag" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="aliasedTag" /> is <see langword="null" />.</exception>
        protected ChannelTimeSeriesConfigurationBase(string tag,
            string aliasedTag,
            INotifiableValue<ITimeRange> scope,
            UnitTag unitTag)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            AliasedTag = aliasedTag.ThrowIfNullOrWhiteSpace(nameof(aliasedTag));
            // Scope is not null-checked, yet Equals calls Scope.Equals, so a null scope throws on
            // comparison.
            Scope = scope;
            UnitTag = unitTag;
        }

        /// <inheritdoc />
        public string Tag { get; }

        /// <inheritdoc />
        public string AliasedTag { get; }

        /// <inheritdoc />
        public INotifiableValue<ITimeRange> Scope { get; }

        /// <inheritdoc />
        public UnitTag UnitTag { get; }

        /// <inheritdoc />
        public bool Equals(IChannelTimeSeriesConfiguration other) => Equals((object) other);

        /// <inheritdoc cref="IChannelTimeSeriesConfiguration.Equals(IChannelTimeSeriesConfiguration)"/>
        public bool Equals(ChannelTimeSeriesConfigurationBase other) => Equals((object) other);

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // The hash uses only Tag and UnitTag. Adding Scope to equality without adding it to
            // the hash is allowed, because equal objects still produce equal hashes.
            return obj is IChannelTimeSeriesConfiguration other
                && Tag.Equals(other.Tag, StringComparison.Ordinal)
                && Scope.Equals(other.Scope)
                && UnitTag == other.UnitTag;
        }

        /// <inheritdoc />
        public override int GetHashCode() => Tag.GetHashCode(StringComparison.Ordinal) ^ UnitTag.GetHashCode();
    }
}
