/*
 * Cache key for vector channel time-series requesters, pairing a units configuration with a time
 * scope and an optional sampling interval. Equality requires all three to match, and both typed
 * Equals overloads route through the object override. The hash XORs the three parts, with a null
 * interval contributing 0.
 */
using System;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <inheritdoc cref="IVectorChannelTimeSeriesConfiguration" />
    public class VectorChannelTimeSeriesConfiguration : IVectorChannelTimeSeriesConfiguration, IEquatable<VectorChannelTimeSeriesConfiguration>
    {
        public VectorChannelTimeSeriesConfiguration(IVectorChannelUnitsConfiguration configuration, INotifiableValue<ITimeRange> scope, TimeSpan? interval)
        {
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            Scope         = scope         ?? throw new ArgumentNullException(nameof(scope));
            // A null interval is kept as null; it is not resolved to a concrete value here.
            Interval      = interval;
        }

        /// <inheritdoc cref="IVectorChannelTimeSeriesConfiguration.Configuration" />
        public IVectorChannelUnitsConfiguration Configuration { get; }

        /// <inheritdoc cref="IVectorChannelTimeSeriesConfiguration.Interval" />
        public TimeSpan? Interval { get; }

        /// <inheritdoc cref="IVectorChannelTimeSeriesConfiguration.Scope" />
        public INotifiableValue<ITimeRange> Scope { get; }

        /// <inheritdoc cref="IEquatable{T}.Equals(T)" />
        public bool Equals(IVectorChannelTimeSeriesConfiguration? other) => Equals(other as object);

        /// <inheritdoc cref="IEquatable{T}.Equals(T)" />
        public bool Equals(VectorChannelTimeSeriesConfiguration other) => Equals((IVectorChannelTimeSeriesConfiguration)other);

        /// <inheritdoc cref="object.Equals(object?)" />
        public override bool Equals(object? obj)
        {
            // Any IVectorChannelTimeSeriesConfiguration implementation can compare equal, not just
            // this class. Interval uses nullable equality: null equals null and never equals a
            // value, so a request for 10 ms and one with no interval differ.
            if (obj is IVectorChannelTimeSeriesConfiguration c &&
                Configuration.Equals(c.Configuration) && 
                Interval.Equals(c.Interval) &&
                Scope.Equals(c.Scope))
                return true;
            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode() => Configuration.GetHashCode() ^ Interval.GetHashCode() ^ Scope.GetHashCode();

        public static bool operator ==(VectorChannelTimeSeriesConfiguration left, VectorChannelTimeSeriesConfiguration right)
        {
            // Two nulls are equal; a null right with a non-null left reaches Equals, where the
            // type test fails and gives false.
            if (left is null)
                return right is null;
            return left.Equals(right);
        }

        public static bool operator !=(VectorChannelTimeSeriesConfiguration left, VectorChannelTimeSeriesConfiguration right) => !(left == right);
    }
}
