using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Statistics;

namespace GalriRa.AnalysisEngine.Presenter
{
    using System;
    using Qualefen.Data;
    using Tags.Schema;

    /// <summary>
    /// Defines a configuration for a comparison statistic.
    /// </summary>
    public class StatisticComparisonConfiguration : IStatisticComparisonConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticComparisonConfiguration" /> class.
        /// </summary>
        /// <param name="primaryOutingDataSpan">
        /// An expression to be value which defines the primary outing data span.
        /// </param>
        /// <param name="referenceOutingDataSpan">
        /// An expression to be value which defines the reference outing data span to compare the primary to.
        /// </param>
        /// <param name="statisticDescriptor">The type of statistic to be displayed to the user.</param>
        /// <param name="unitTag">The unit of measurement to apply to the channel.</param>
        /// <exception cref="ArgumentNullException"><paramref name="primaryOutingDataSpan" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="referenceOutingDataSpan" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="statisticDescriptor" /> is <see langword="null" />.</exception>
        public StatisticComparisonConfiguration(IOutingDataSpan primaryOutingDataSpan,
            IOutingDataSpan referenceOutingDataSpan,
            IStatisticDescriptor statisticDescriptor,
            UnitTag unitTag)
        {
            PrimaryOutingDataSpan =
                primaryOutingDataSpan ?? throw new ArgumentNullException(nameof(primaryOutingDataSpan));
            ReferenceOutingDataSpan =
                referenceOutingDataSpan ?? throw new ArgumentNullException(nameof(referenceOutingDataSpan));
            // All three references are required because Equals and GetHashCode use them without
            // null checks.
            StatisticDescriptor = statisticDescriptor ?? throw new ArgumentNullException(nameof(statisticDescriptor));
            UnitTag = unitTag;
        }

        /// <inheritdoc />
        public IOutingDataSpan PrimaryOutingDataSpan { get; }

        /// <inheritdoc />
        public IOutingDataSpan ReferenceOutingDataSpan { get; }

        /// <inheritdoc />
        public IStatisticDescriptor StatisticDescriptor { get; }

        /// <inheritdoc />
        public UnitTag UnitTag { get; }
        
        /// <inheritdoc />
        public bool Equals(IStatisticComparisonConfiguration other) => Equals((object) other);

        /// <inheritdoc cref="IStatisticComparisonConfiguration.Equals(IStatisticComparisonConfiguration)" />
        public bool Equals(StatisticComparisonConfiguration other) => Equals((object) other);

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Descriptor and both spans are compared by reference, so equivalent but distinct
            // instances are unequal. The hash calls GetHashCode on the same objects, which stays
            // consistent for instances that are equal by reference.
            return obj is IStatisticComparisonConfiguration other
                && ReferenceEquals(StatisticDescriptor, other.StatisticDescriptor)
                && UnitTag == other.UnitTag
                && ReferenceEquals(PrimaryOutingDataSpan, other.PrimaryOutingDataSpan)
                && ReferenceEquals(ReferenceOutingDataSpan, other.ReferenceOutingDataSpan);
        }

        /// <inheritdoc />
        public override int GetHashCode() =>
            StatisticDescriptor.GetHashCode() ^ UnitTag.GetHashCode() ^ PrimaryOutingDataSpan.GetHashCode() ^
            ReferenceOutingDataSpan.GetHashCode();
    }
}
