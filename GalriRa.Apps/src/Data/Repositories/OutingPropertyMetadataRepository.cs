/*
 * Builds a lookup of display metadata for outing properties, keyed by tag string and filled once
 * in the constructor. Populate declares each entry. Most entries go through CreateAndAdd, which
 * builds the metadata with the general factory and registers one unit for each of the metric, US
 * and UK schemes before storing it. The fastest lap time entry is built by the duration factory
 * instead and gets no unit scheme registrations. After construction, TryGet is the only public
 * member, and it reads the dictionary without changing it.
 */
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace GalriRa.Apps.Data.Repositories;

public class OutingPropertyMetadataRepository : IOutingPropertyMetadataRepository
{
    #region Instance constructors

    public OutingPropertyMetadataRepository(
        OutingPropertyMetadataWithNameKeyFactory outingPropertyMetadataWithNameKeyFactory,
        DurationOutingPropertyMetadataWithNameKeyFactory durationOutingPropertyMetadataWithNameKeyFactory,
        IDictionaryFactory dictionaryFactory)
    {
        outingPropertyMetadataWithNameKeyFactory.ThrowIfNull(nameof(outingPropertyMetadataWithNameKeyFactory));
        durationOutingPropertyMetadataWithNameKeyFactory.ThrowIfNull(nameof(durationOutingPropertyMetadataWithNameKeyFactory));
        dictionaryFactory.ThrowIfNull(nameof(dictionaryFactory));

        // Cache must exist before Populate runs, because every CreateAndAdd call and the fastest
        // lap entry write into it.
        Cache = dictionaryFactory.Create<string, IOutingPropertyMetadata>();

        Populate(outingPropertyMetadataWithNameKeyFactory, durationOutingPropertyMetadataWithNameKeyFactory);
    }

    #endregion

    #region Instance properties

    /// <summary>
    /// Keys are the tag strings, and how keys compare depends on the dictionary the factory
    /// creates. Entries are stored through the indexer, so a repeated tag replaces the earlier
    /// entry instead of throwing.
    /// </summary>
    protected IDictionary<string, IOutingPropertyMetadata> Cache { get; }

    #endregion

    #region Instance methods

    /// <summary>
    /// A missing tag gives (false, null), and a null, empty or blank tag throws before the lookup.
    /// For example, "com.qualefen.outingproperty.stat.maximumspeed" returns true with the speed
    /// metadata built in Populate.
    /// </summary>
    public (bool Exists, IOutingPropertyMetadata? Metadata) TryGet(string tag)
    {
        tag.ThrowIfNullOrWhiteSpace(nameof(tag));

        var exists = this.Cache.TryGetValue(tag, out var metadata);

        return (exists, metadata);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The entries are fixed here. Adding a property means adding a line with its tag, resource
    /// name key, quantity, three scheme units, format string and colour.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S1481:Unused local variables should be removed", Justification = "Loading configuration data.")]
    private void Populate(
        OutingPropertyMetadataWithNameKeyFactory outingPropertyMetadataWithNameKeyFactory,
        DurationOutingPropertyMetadataWithNameKeyFactory durationOutingPropertyMetadataWithNameKeyFactory)
    {
        // Both total distance tags share one name key and the same units: kilometres for metric,
        // miles for US and UK. They therefore display under the same name.
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.totaldistance", @"OutingPropertyMetadataRepository_TotalDistance", QuantityTags.Length, UnitTags.Kilometre, UnitTags.Mile, UnitTags.Mile, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.totaldistance", @"OutingPropertyMetadataRepository_TotalDistance", QuantityTags.Length, UnitTags.Kilometre, UnitTags.Mile, UnitTags.Mile, @"0.00", Color.Black);
        // Temperature is the only entry here whose UK unit matches metric while differing from US:
        // Centigrade for metric and UK, Fahrenheit for US.
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.meanairtemperature", @"OutingPropertyMetadataRepository_MeanAirTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, @"0.0", Color.Black);
        // The entries from here down to the unit scheme tag hold plain values: no quantity,
        // UnitTags.None for every scheme and a null format string.
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.carname", @"OutingPropertyMetadataRepository_VehicleName", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.language", @"OutingPropertyMetadataRepository_Language", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.countrycode", @"OutingPropertyMetadataRepository_CountryCode", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.localdate", @"OutingPropertyMetadataRepository_LocalDate", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.localtime", @"OutingPropertyMetadataRepository_LocalTime", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.timezone", @"OutingPropertyMetadataRepository_TimeZone", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.utcdate", @"OutingPropertyMetadataRepository_UtcDate", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.unitfourcc", @"OutingPropertyMetadataRepository_UnitScheme", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, null, Color.Black);

        // Fastest lap time uses the duration factory, whose metadata picks its format from each
        // TimeSpan. Unlike the other entries, it has no unit schemes registered.
        var fastestLapDurationMetadata = durationOutingPropertyMetadataWithNameKeyFactory(@"com.qualefen.outingproperty.stat.fastestlaptime", @"OutingPropertyMetadataRepository_FastestLapTime", Color.Black);

        // The cache key is written separately from the tag given to the factory. The two strings
        // must stay identical for TryGet to find this entry by its own tag.
        this.Cache[@"com.qualefen.outingproperty.stat.fastestlaptime"] = fastestLapDurationMetadata;

        // Lateral acceleration is in G under every scheme and is shown to one decimal place.
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.maximumabsolutelateralacceleration", @"OutingPropertyMetadataRepository_MaximumAbsoluteLateralAcceleration", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, @"0.0", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.maximumspeed", @"OutingPropertyMetadataRepository_MaximumSpeed", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, @"0.00", Color.Black);
        // Each wheel has a maximum and a starting pressure entry, in bar for metric and psi for US
        // and UK.
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.front.left.pressure.maximum", @"OutingPropertyMetadataRepository_TyreFrontLeftPressureMaximum", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.front.left.pressure.starting", @"OutingPropertyMetadataRepository_TyreFrontLeftPressureStarting", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.front.right.pressure.maximum", @"OutingPropertyMetadataRepository_TyreFrontRightPressureMaximum", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.front.right.pressure.starting", @"OutingPropertyMetadataRepository_TyreFrontRightPressureStarting", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.rear.left.pressure.maximum", @"OutingPropertyMetadataRepository_TyreRearLeftPressureMaximum", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.rear.left.pressure.starting", @"OutingPropertyMetadataRepository_TyreRearLeftPressureStarting", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.rear.right.pressure.maximum", @"OutingPropertyMetadataRepository_TyreRearRightPressureMaximum", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
        CreateAndAdd(outingPropertyMetadataWithNameKeyFactory, @"com.qualefen.outingproperty.stat.tyre.rear.right.pressure.starting", @"OutingPropertyMetadataRepository_TyreRearRightPressureStarting", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, @"0.00", Color.Black);
    }

    /// <summary>
    /// Builds one metadata entry from the general factory, registers its unit for each of the three
    /// schemes and stores it under its tag. The format string and colour pass straight through to
    /// the factory.
    /// </summary>
    private void CreateAndAdd(
        OutingPropertyMetadataWithNameKeyFactory outingPropertyMetadataWithNameKeyFactory,
        string tag,
        string nameKey,
        QuantityTag quantityTag,
        UnitTag metricUnitTag,
        UnitTag usUnitTag,
        UnitTag ukUnitTag,
        string? displayFormatString,
        Color defaultColor)
    {
        var metadata = outingPropertyMetadataWithNameKeyFactory(tag, nameKey, quantityTag, displayFormatString, defaultColor);

        // All three schemes are registered even when the unit is UnitTags.None, as for the
        // plain-value entries.
        metadata.RegisterUnitScheme(UnitSchemeTags.Metric, metricUnitTag);
        metadata.RegisterUnitScheme(UnitSchemeTags.US, usUnitTag);
        metadata.RegisterUnitScheme(UnitSchemeTags.UK, ukUnitTag);

        this.Cache[tag] = metadata;
    }

    #endregion
}
