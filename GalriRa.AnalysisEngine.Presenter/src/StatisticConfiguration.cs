/*
 * Holds the inputs for one statistic request, which are the descriptor, trigger factory, unit and
 * time scope, plus a copy of the descriptor whose source channels are replaced by their aliases
 * for a given outing. Equality uses the descriptor, trigger factory, unit and scope only; the
 * aliased descriptor and the outing take no part. The hash is the XOR of those four hashes. The ==
 * operator returns true for two nulls and otherwise defers to Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <inheritdoc cref="IStatisticConfiguration" />
    public class StatisticConfiguration : IStatisticConfiguration, IEquatable<StatisticConfiguration>
    {

        /// <summary>
        /// The outing and aliaser are checked but not stored; they are used once, to build the
        /// aliased descriptor.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public StatisticConfiguration(IStatisticDescriptor statisticDescriptor, StatisticCalculationTriggerFactory calculationTriggerFactory, UnitTag unitTag, INotifiableValue<ITimeRange> scope, IOuting outing, IChannelTagAliaser channelTagAliaser)
        {
            if (outing is null)
                throw new ArgumentNullException(nameof(outing));
            if (channelTagAliaser is null)
                throw new ArgumentNullException(nameof(channelTagAliaser));

            StatisticDescriptor        = statisticDescriptor              ?? throw new ArgumentNullException(nameof(statisticDescriptor));
            CalculationTriggerFactory  = calculationTriggerFactory        ?? throw new ArgumentNullException(nameof(calculationTriggerFactory));
            Scope                      = scope                            ?? throw new ArgumentNullException(nameof(scope));
            UnitTag                    = unitTag;
            // Must stay after the StatisticDescriptor assignment, because GetAliasedChannelTags
            // reads the property, not the parameter, and would see null if run earlier.
            AliasedStatisticDescriptor = statisticDescriptor.CloneWithSourceChannels(GetAliasedChannelTags(outing, channelTagAliaser));
        }

        /// <inheritdoc cref="IStatisticConfiguration.StatisticDescriptor" />
        public IStatisticDescriptor StatisticDescriptor { get; }

        /// <inheritdoc cref="IStatisticConfiguration.AliasedStatisticDescriptor" />
        public IStatisticDescriptor AliasedStatisticDescriptor { get; }
        /// <inheritdoc cref="IStatisticConfiguration.AliasedChannelTags" />
        public IEnumerable<string> AliasedChannelTags => AliasedStatisticDescriptor.SourceChannelTags;

        /// <inheritdoc cref="IStatisticConfiguration.CalculationTriggerFactory" />
        public StatisticCalculationTriggerFactory CalculationTriggerFactory { get; }

        /// <inheritdoc cref="IStatisticConfiguration.UnitTag" />
        public UnitTag UnitTag { get; }

        /// <inheritdoc cref="IStatisticConfiguration.Scope" />
        public INotifiableValue<ITimeRange> Scope { get; }

        /// <inheritdoc cref="IEquatable{T}.Equals(T)" />
        public bool Equals(IStatisticConfiguration? other) =>
            !(other is null) &&
            StatisticDescriptor.Equals(other.StatisticDescriptor) &&
            CalculationTriggerFactory.Equals(other.CalculationTriggerFactory) &&
            UnitTag == other.UnitTag &&
            Scope.Equals(other.Scope);

        /// <inheritdoc cref="IEquatable{T}.Equals(T)" />
        public bool Equals(StatisticConfiguration other) => Equals((IStatisticConfiguration?)other);

        /// <inheritdoc />
        public override bool Equals(object? obj) => Equals(obj as IStatisticConfiguration);

        /// <inheritdoc />
        public override int GetHashCode() =>
            StatisticDescriptor.GetHashCode() ^
            CalculationTriggerFactory.GetHashCode() ^
            UnitTag.GetHashCode() ^
            Scope.GetHashCode();

        /// <summary>
        /// A null left operand equals only a null right; a non-null left with a null right is
        /// unequal because Equals returns false for null.
        /// </summary>
        public static bool operator ==(StatisticConfiguration left, StatisticConfiguration right)
        {
            if (left is null)
                return right is null;
            return left.Equals(right);
        }

        public static bool operator !=(StatisticConfiguration left, StatisticConfiguration right) => !(left == right);

        private IEnumerable<string> GetAliasedChannelTags(IOuting outing, IChannelTagAliaser channelTagAliaser)
        {
            // Each source tag is mapped through the aliaser for the given outing, keeping order
            // and count; Select is deferred, so the mapping runs when the sequence is enumerated.
            return StatisticDescriptor.SourceChannelTags.Select(tag => channelTagAliaser.GetTagOrAlias(tag, outing));
        }
    }

}
