/*
 * Builds the fastest-lap-time outing property from the outing's primary time regions: the duration
 * of the first entry in the fastest-lap result, stored as a double in seconds with the time
 * quantity. When there are no regions or no fastest lap, it yields a completed task holding null
 * instead of a property. Nothing here is asynchronous; both paths return already-completed tasks.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing.Properties
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.Tags;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Qualefen.TimeRegions;

    /// <summary>
    /// Implements a <see cref="CalculatedOutingPropertyFactory"/> for generating the property that represents the FASTEST LAP (time) for an outing.
    /// </summary>
    public class FastestLapTimeOutingPropertyFactory : CalculatedOutingPropertyFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FastestLapTimeOutingPropertyFactory" /> class.
        /// </summary>
        /// <param name="outingPropertyFactory">An outing property factory</param>
        public FastestLapTimeOutingPropertyFactory(IOutingPropertyFactory outingPropertyFactory)
            : base("com.qualefen.outingproperty.stat.fastestlaptime", outingPropertyFactory)
        {
        }

        /// <inheritdoc/>
        public override Task<IOutingProperty> CreateAsync(IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default)
        {
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));

            TimeSpan? fastestLapTime = null;
            // Both conditions must hold: a time region collection must exist, and the fastest-lap
            // lookup must succeed.
            if (outingDataProvider.OutingPrimaryTimeRegions is ITimeRegionCollection timeRegions
                && timeRegions.TryGetFastestLaps() is (true, var fastestLaps))
            {
                // The first entry of the result supplies the duration.
                fastestLapTime = fastestLaps.First().Duration;
            }

            // Example: a lap of 1:32.450 is stored as 92.45, the value of TotalSeconds, under the
            // SI-value property type.
            return fastestLapTime.HasValue
                ? Task.FromResult<IOutingProperty>(
                    this.OutingPropertyFactory.Create(
                        this.Tag,
                        fastestLapTime.Value.TotalSeconds,
                        DataType.Double,
                        new DataAccess.OutingPropertyTypeTag("com.qualefen.outingpropertytype.sivalue"),
                        QuantityTags.Time,
                        1))
                : Task.FromResult<IOutingProperty>(null);
        }
    }
}
