/*
 * Builds an outing property collection from a ValuesBox. Eleven fixed fields, plus any key/value
 * properties the box carries, are each turned into a prefixed, legacy-typed outing property with a
 * quantity tag and then added one by one to a fresh OutingProperties. For recordings of version
 * 2.0 or later, the literal "Unknown" in the car name and country code is stored as a null value
 * instead. The box's value entries are not used here.
 */
namespace GalriRa.Mp4.v4.Boxes
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.Documents.Collections;
    using GalriRa.DataAccess.Converters;
    using GalriRa.DataAccess.Mp4.Boxes;
    using GalriRa.DataAccess.Services;
    using GalriRa.Mp4.v4.Outings;
    using GalriRa.Tags.Schema;
    using Qualefen.Data;

    /// <summary>
    /// Represents a <see cref="ValuesBoxOutingPropertiesExtractor"/>.
    /// </summary>
    /// <seealso cref="IValuesBoxOutingPropertiesExtractor" />
    public class ValuesBoxOutingPropertiesExtractor : IValuesBoxOutingPropertiesExtractor
    {
        #region Fields

        /// <summary>
        /// Creates each outing property from its key, value, data type, type tag and quantity tag.
        /// </summary>
        private readonly IOutingPropertyFactory m_outingPropertyFactory;
        /// <summary>
        /// Looks up a quantity tag by the unprefixed property name.
        /// </summary>
        private readonly IOutingPropertyToQuantityTagMapper m_outingPropertyToQuantityTagMapper;

        /// <summary>
        /// This text is compared ordinally, so only this exact casing counts as a missing value.
        /// </summary>
        private const string s_unknownValue = "Unknown";

        /// <summary>
        /// For versions 2.0, 2.1 and later, canBeUnknownValue is true; for 1.x it is false and
        /// "Unknown" is kept as text.
        /// </summary>
        private static readonly Version s_versionTwo = new Version(2, 0);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ValuesBoxOutingPropertiesExtractor" /> class.
        /// </summary>
        /// <param name="outingPropertyFactory">An instance of <see cref="IOutingPropertyFactory"/>.</param>
        /// <param name="outingPropertyToQuantityTagMapper">An instance of <see cref="IOutingPropertyToQuantityTagMapper"/>.</param>
        public ValuesBoxOutingPropertiesExtractor(
            IOutingPropertyFactory outingPropertyFactory,
            IOutingPropertyToQuantityTagMapper outingPropertyToQuantityTagMapper)
        {
            m_outingPropertyFactory = outingPropertyFactory ?? throw new ArgumentNullException(nameof(outingPropertyFactory));
            m_outingPropertyToQuantityTagMapper = outingPropertyToQuantityTagMapper ?? throw new ArgumentNullException(nameof(outingPropertyToQuantityTagMapper));
        }

        #endregion

        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <inheritdoc/>
        public IOutingProperties Extract(ValuesBox valuesBox, Version version)
        {
            if (valuesBox == null)
            {
                throw new ArgumentNullException(nameof(valuesBox));
            }

            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            Boolean canBeUnknownValue = version >= s_versionTwo;

            // The fixed fields come first, so if a box property repeats one of their keys, TryAdd
            // has already been offered the fixed entry.
            var outingProperties = new List<GalriRa.DataAccess.Documents.IOutingProperty>()
            {
                ConvertFromString("CarName", valuesBox.CarName, canBeUnknownValue),
                ConvertFromString("UtcTime", valuesBox.UtcTime),
                ConvertFromString("UtcDate", valuesBox.UtcDate),
                ConvertFromString("LocalTime", valuesBox.LocalTime),
                ConvertFromString("LocalDate", valuesBox.LocalDate),
                ConvertFromString("TimeZone", valuesBox.TimeZone),
                ConvertFromString("SoftwareVersion", valuesBox.SoftwareVersion),
                ConvertFromString("Language", valuesBox.Language),
                ConvertFromString("CountryCode", valuesBox.CountryCode, canBeUnknownValue),
                ConvertFromString("UnitFourCc", valuesBox.UnitFourCc),
                ConvertFromUnsignedLong("FastestLapTimeStamp", valuesBox.FastestLapTimeStamp),
            };

            var extractedOutingProperties = new OutingProperties();

            if (valuesBox.OutingProperties != null)
            {
                // Box-supplied properties go through ConvertFromString without the Unknown rule,
                // so their "Unknown" values stay as text.
                outingProperties.AddRange(valuesBox.OutingProperties.Select(p => ConvertFromString(p.Key, p.Value)));
            }

            foreach (GalriRa.DataAccess.Documents.IOutingProperty outingProperty in outingProperties)
            {
                // TryAdd's result is not checked, and any property it refuses is simply left out.
                extractedOutingProperties.TryAdd(outingProperty);
            }

            return extractedOutingProperties;
        }

        private GalriRa.DataAccess.Documents.IOutingProperty ConvertFromString(String name, String value, Boolean canBeUnknownValue = false)
        {
            // The null-conditional skips the comparison for a null value, so null passes through
            // as null whatever the flag.
            if (canBeUnknownValue && value?.Equals(s_unknownValue, StringComparison.Ordinal) == true)
            {
                value = null;
            }

            return ConvertValue(name, value, DataType.String);
        }

        private GalriRa.DataAccess.Documents.IOutingProperty ConvertFromUnsignedLong(String name, UInt64 value)
        {
            return ConvertValue(name, value, DataType.UnsignedLong);
        }

        private GalriRa.DataAccess.Documents.IOutingProperty ConvertValue<T>(String name, T value, DataType dataType)
        {
            // The stored key carries the prefix from Constants.CreatePrefixedOutingProperty, while
            // the quantity tag is looked up by the bare name.
            String key = Constants.CreatePrefixedOutingProperty(name);
            return m_outingPropertyFactory.Create(key, value, dataType, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.legacy"), GetQuantityTag(name));
        }

        private QuantityTag GetQuantityTag(String key)
        {
            // The mapper's success flag is ignored, and whatever it leaves in the out value is
            // returned, found or not.
            m_outingPropertyToQuantityTagMapper.TryGetQuantityTag(key, out QuantityTag quantityTag);
            return quantityTag;
        }

        #endregion
    }
}
#pragma warning restore CA1062 // Validate arguments of public methods
