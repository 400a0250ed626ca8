/*
 * Builds a lookup of display properties for track measurements, keyed by tag and filled once in
 * the constructor. TryGet returns (false, null) for an unknown tag and throws on a blank one. Each
 * entry is created by the factory and gets one unit for each of the metric, US and UK schemes
 * through CreateAndAdd.
 */
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace GalriRa.Apps.Data.Repositories;

public class TrackDataDisplayPropertiesRepository : ITrackDataDisplayPropertiesRepository
{
    #region Instance constructors

    public TrackDataDisplayPropertiesRepository(TrackDataDisplayPropertiesFactory trackDataDisplayPropertiesFactory, IDictionaryFactory dictionaryFactory)
    {
        trackDataDisplayPropertiesFactory.ThrowIfNull(nameof(trackDataDisplayPropertiesFactory));
        dictionaryFactory.ThrowIfNull(nameof(dictionaryFactory));

        // Created before Populate, because Populate writes every entry into it.
        Cache = dictionaryFactory.Create<string, ITrackDataDisplayProperties>();

        Populate(trackDataDisplayPropertiesFactory);
    }

    #endregion

    #region Instance properties

    protected IDictionary<string, ITrackDataDisplayProperties> Cache { get; }

    #endregion

    #region Instance methods

    public (bool Exists, ITrackDataDisplayProperties? Metadata) TryGet(string tag)
    {
        tag.ThrowIfNullOrWhiteSpace(nameof(tag));

        var exists = this.Cache.TryGetValue(tag, out var metadata);

        return (exists, metadata);
    }

    #endregion

    #region Private methods

    [SuppressMessage("Minor Code Smell", "S1481:Unused local variables should be removed", Justification = "Loading configuration data.")]
    private void Populate(TrackDataDisplayPropertiesFactory trackDataDisplayPropertiesFactory)
    {
        // Track length is in kilometres for metric and miles for US and UK, shown to two decimals.
        CreateAndAdd(trackDataDisplayPropertiesFactory, @"com.qualefen.tracks.length", QuantityTags.Length, UnitTags.Kilometre, UnitTags.Mile, UnitTags.Mile, @"0.00", Color.Black);
        // Start/finish line length is in metres for metric and UK and feet for US; the "0" format
        // shows it as a whole number.
        CreateAndAdd(trackDataDisplayPropertiesFactory, @"com.qualefen.tracks.startfinishline.length", QuantityTags.Length, UnitTags.Metre, UnitTags.Feet, UnitTags.Metre, @"0", Color.Black);
    }

    private void CreateAndAdd(
    TrackDataDisplayPropertiesFactory trackDataDisplayPropertiesFactory,
    string tag,
    QuantityTag quantityTag,
    UnitTag metricUnitTag,
    UnitTag usUnitTag,
    UnitTag ukUnitTag,
    string? displayFormatString,
    Color defaultColor)
    {
        // The factory takes no name key. The cache key below is the same tag string passed here.
        var metadata = trackDataDisplayPropertiesFactory(tag, quantityTag, displayFormatString, defaultColor);

        metadata.RegisterUnitScheme(UnitSchemeTags.Metric, metricUnitTag);
        metadata.RegisterUnitScheme(UnitSchemeTags.US, usUnitTag);
        metadata.RegisterUnitScheme(UnitSchemeTags.UK, ukUnitTag);

        this.Cache[tag] = metadata;
    }

    #endregion
}
