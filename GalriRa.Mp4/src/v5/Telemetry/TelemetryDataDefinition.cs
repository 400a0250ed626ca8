/*
 * Builds an in-memory telemetry data definition, either from parts already made or from a
 * GalriRaBox, and indexes quantities, rate tables, channels and event groups by id in read-only
 * dictionaries. Both constructors pass every collection through ToDictionaryIfValid, which rejects
 * repeated ids, and then call Validate. Validate checks that rate tables only name known channels
 * with matching raw data types, and that channels only name known quantities. Because Validate
 * reads the Channels and Quantities properties, it has to run after those are assigned. Any broken
 * rule raises TelemetryDataDefinitionException.
 */
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class TelemetryDataDefinition : ITelemetryDataDefinition
    {
        /// <summary>
        /// A unit tag from the units database is accepted only if it ends with this suffix or
        /// equals s_noUnitTag; see the quantity selector in the box constructor.
        /// </summary>
        private const string s_siSuffix = ".si";
        private const string s_noUnitTag = "com.qualefen.unit.none.none";

        /// <summary>
        /// Takes parts built elsewhere. Id and description are stored as given, while version,
        /// schema version and the four collections go through ThrowIfNull before being stored or
        /// indexed.
        /// </summary>
        public TelemetryDataDefinition(
            Guid id,
            Version version,
            Version schemaVersion,
            string description,
            IReadOnlyDictionary<ushort, QuantityTag> quantities,
            IEnumerable<IRateTable> rateTables,
            IEnumerable<IChannelProperties> channels,
            IEnumerable<IEventGroup> eventGroups
        )
        {
            quantities.ThrowIfNull(nameof(quantities));
            rateTables.ThrowIfNull(nameof(rateTables));
            channels.ThrowIfNull(nameof(channels));
            eventGroups.ThrowIfNull(nameof(eventGroups));

            Id = id;
            Description = description;
            Version = version.ThrowIfNull(nameof(version));
            SchemaVersion = schemaVersion.ThrowIfNull(nameof(schemaVersion));
            Quantities = quantities;
            RateTables = ToDictionaryIfValid(rateTables, e => e.Id, nameof(rateTables));
            Channels = ToDictionaryIfValid(channels, e => e.Id, nameof(channels));
            EventGroups = ToDictionaryIfValid(eventGroups, e => e.Id, nameof(eventGroups));

            Validate(rateTables, channels);
        }

        /// <summary>
        /// Builds the definition from the boxes inside a GalriRaBox. The supplied factory creates
        /// each event group from a key and value of the event groups box, and id and versions are
        /// read from the outing properties box.
        /// </summary>
        public TelemetryDataDefinition(
            GalriRaBox galriRaBox,
            EventGroupFactory eventGroupFactory
        )
        {
            galriRaBox.ThrowIfNull(nameof(galriRaBox));
            eventGroupFactory.ThrowIfNull(nameof(eventGroupFactory));

            Quantities = ToDictionaryIfValid(
                galriRaBox.UnitsDatabaseBox.Dictionary,
                k => k.Key,
                v =>
                {
                    var unit = v.Value;
                    // Example: a unit ending in ".si", or exactly the no-unit tag, becomes a
                    // QuantityTag; a null unit, or one with any other ending, stops construction
                    // with an exception that quotes the unit.
                    if (unit != null && (unit.EndsWith(s_siSuffix, StringComparison.InvariantCulture) || unit == s_noUnitTag))
                    {
                        return new QuantityTag(new UnitTag(unit));
                    }

                    throw new TelemetryDataDefinitionException($"UnitsDatabaseBox contains non-SI unit '{v.Value}'.");
                },
                nameof(galriRaBox.UnitsDatabaseBox)
             );

            RateTables = ToDictionaryIfValid(
                galriRaBox.ChannelRatesBox.RateTables,
                k => k.Id,
                nameof(galriRaBox.ChannelRatesBox)
            );

            Channels = ToDictionaryIfValid(
                galriRaBox.ChannelPropertiesBox.Properties,
                k => k.Id,
                nameof(galriRaBox.ChannelPropertiesBox)
            );

            EventGroups = ToDictionaryIfValid(
                galriRaBox.EventGroupsBox.Dictionary,
                k => k.Key,
                v => eventGroupFactory(v.Key, v.Value),
                nameof(galriRaBox.EventGroupsBox)
            );

            Id = galriRaBox.OutingPropertiesBox.ExtractValueOrDefault<Guid>("com.qualefen.outingproperty.telemetry.id");
            Version = galriRaBox.OutingPropertiesBox.ExtractValueOrDefault<Version>("com.qualefen.outingproperty.telemetry.version");
            SchemaVersion = galriRaBox.OutingPropertiesBox.ExtractValueOrDefault<Version>("com.qualefen.outingproperty.telemetry.schemaversion");
            // The box supplies no description, so a fixed text naming the source type is used.
            Description = $"A telemetry data definition created from an {nameof(GalriRaBox)}.";

            Validate(galriRaBox.ChannelRatesBox.RateTables, galriRaBox.ChannelPropertiesBox.Properties);
        }

        public Guid Id { get; }

        public Version Version { get; }

        public Version SchemaVersion { get; }

        public string Description { get; }

        public IReadOnlyDictionary<ushort, QuantityTag> Quantities { get; }

        public IReadOnlyDictionary<byte, IRateTable> RateTables { get; }

        public IReadOnlyDictionary<ushort, IChannelProperties> Channels { get; }

        public IReadOnlyDictionary<ushort, IEventGroup> EventGroups { get; }

        /// <summary>
        /// Overload that keeps each element itself as the dictionary value.
        /// </summary>
        private static Dictionary<TKey, TValue> ToDictionaryIfValid<TKey, TValue>(
            IEnumerable<TValue> elements,
            Func<TValue, TKey> keySelector,
            string elementsName)
        {
            return ToDictionaryIfValid(elements, keySelector, v => v, elementsName);
        }

        /// <summary>
        /// Indexes elements by the selected key and converts each value on the way; elementsName
        /// appears only in the error message. The key is checked before the value selector runs, so
        /// a duplicate fails before it is converted. Example: rate tables with ids 1, 2, 1 throw on
        /// the third element, naming the source and id 1. An empty sequence yields an empty
        /// dictionary.
        /// </summary>
        private static Dictionary<TKey, TConvertedValue> ToDictionaryIfValid<TKey, TValue, TConvertedValue>(
            IEnumerable<TValue> elements,
            Func<TValue, TKey> keySelector,
            Func<TValue, TConvertedValue> valueSelector,
            string elementsName)
        {
            // TryCount only sets the initial capacity; the loop below decides the contents.
            Dictionary<TKey, TConvertedValue> dictionary = new Dictionary<TKey, TConvertedValue>(elements.TryCount());

            foreach (TValue value in elements)
            {
                TKey key = keySelector(value);

                if (dictionary.ContainsKey(key))
                {
                    throw new TelemetryDataDefinitionException($"{elementsName} has multiple elements of id {key}.");
                }

                dictionary.Add(key, valueSelector(value));
            }

            return dictionary;
        }

        /// <summary>
        /// Cross-checks the collections. Every channel definition in every rate definition of every
        /// rate table must name a channel in Channels whose calibration raw data type equals the
        /// definition's own. Every channel's QuantityId must also be a key of Quantities. The first
        /// mismatch throws and reports the table or channel id involved.
        /// </summary>
        private void Validate(IEnumerable<IRateTable> rateTables, IEnumerable<IChannelProperties> channels)
        {
            foreach (IRateTable table in rateTables)
            {
                foreach (IRateDefinition rateDefinition in table.RateDefinitions)
                {
                    foreach (IChannelDefinition channelDefinition in rateDefinition.ChannelDefinitions.Values)
                    {
                        if (!Channels.TryGetValue(channelDefinition.Id, out IChannelProperties channelProperties))
                        {
                            throw new TelemetryDataDefinitionException(
                                $"{nameof(rateTables)} entry of id {table.Id} refers to unknown channel of id {channelDefinition.Id}."
                            );
                        }

                        if (channelProperties.Calibration.RawDataType != channelDefinition.RawDataType)
                        {
                            throw new TelemetryDataDefinitionException(
                                $"{nameof(rateTables)} entry of id {table.Id} has inconsistent {nameof(channelDefinition.RawDataType)} for channel of id {channelDefinition.Id}."
                            );
                        }
                    }
                }
            }

            foreach (IChannelProperties channelProperties in channels)
            {
                if (!Quantities.ContainsKey(channelProperties.QuantityId))
                {
                    throw new TelemetryDataDefinitionException(
                        $"{nameof(channels)} entry of id {channelProperties.Id} refers to unknown quantity of id {channelProperties.QuantityId}."
                    );
                }
            }
        }
    }
}
