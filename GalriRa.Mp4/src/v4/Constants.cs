/*
 * Holds fixed lookup tables and the rules for building prefixed tag names. A property value is
 * resolved to a data type code through ValueTypeCodes, and that code to a length through
 * TypeCodeLengths. The tag helpers check the input, then share one routine that adds a prefix and
 * normalises the text. All members are static, and the tables are built once when the class is
 * first used.
 */
namespace GalriRa.Mp4.v4
{
    using System;
    using System.Collections.Generic;

    public static class Constants
    {
        /// <summary>
        /// Codes that are not listed have no entry. Reading one with the indexer throws
        /// KeyNotFoundException, so callers that may meet other codes need TryGetValue.
        /// </summary>
        private static readonly IReadOnlyDictionary<DataTypeCode, int> s_typeCodeLengths = new Dictionary<DataTypeCode, int>
            {
                { DataTypeCode.ShortString, 64 },
                { DataTypeCode.Language, 64 },
                { DataTypeCode.LongString, 256 },
                { DataTypeCode.Time, 32 },
                { DataTypeCode.Date, 32 },
                { DataTypeCode.TimeZone, 32 },
                { DataTypeCode.UtcEpochTimestamp, 8 },
                { DataTypeCode.FourCc, 4 },
                { DataTypeCode.KeyValuePair, 320 },
            };

        /// <summary>
        /// Chaining this table with TypeCodeLengths gives a length for a property. For example,
        /// CarName maps to ShortString, which maps to 64. TimeZone maps to ShortString rather than
        /// the TimeZone code, so its length comes out as 64, not 32.
        /// </summary>
        private static readonly IReadOnlyDictionary<RecordingPropertyValue, DataTypeCode> s_valueTypeCodes = new Dictionary<RecordingPropertyValue, DataTypeCode>
            {
                { RecordingPropertyValue.CarName, DataTypeCode.ShortString },
                { RecordingPropertyValue.UtcTime, DataTypeCode.Time },
                { RecordingPropertyValue.UtcDate, DataTypeCode.Date },
                { RecordingPropertyValue.UtcTimestamp, DataTypeCode.UtcEpochTimestamp },
                { RecordingPropertyValue.LocalTime, DataTypeCode.Time },
                { RecordingPropertyValue.LocalDate, DataTypeCode.Date },
                { RecordingPropertyValue.TimeZone, DataTypeCode.ShortString },
                { RecordingPropertyValue.SoftwareVersion, DataTypeCode.ShortString },
                { RecordingPropertyValue.Language, DataTypeCode.ShortString },
                { RecordingPropertyValue.CountryCode, DataTypeCode.ShortString },
                { RecordingPropertyValue.UnitSchemeFourCc, DataTypeCode.FourCc },
                { RecordingPropertyValue.FastestLap, DataTypeCode.UtcEpochTimestamp },
            };

        /// <summary>
        /// The same instance is returned on every call. It is typed as read-only, so callers cannot
        /// add entries through this property.
        /// </summary>
        public static IReadOnlyDictionary<DataTypeCode, int> TypeCodeLengths
        {
            get
            {
                return s_typeCodeLengths;
            }
        }

        public static IReadOnlyDictionary<RecordingPropertyValue, DataTypeCode> ValueTypeCodes
        {
            get
            {
                return s_valueTypeCodes;
            }
        }

        public static string ChannelTagPrefix
        {
            get
            {
                return "com.qualefen.channel.";
            }
        }

        public static string OutingPropertyTagPrefix
        {
            get
            {
                return "com.qualefen.outingproperty.";
            }
        }

        /// <summary>
        /// 10 periods per microsecond times 1,000,000 microseconds gives 10,000,000. That equals
        /// the number of TimeSpan ticks in a second.
        /// </summary>
        public static int OneHundredNanoSecondPeriodsInSecond
        {
            get
            {
                const int oneHundredPeriodsPerMicroSecond = 10;
                const int microSecondsPerSecond = 1_000_000;

                return oneHundredPeriodsPerMicroSecond * microSecondsPerSecond;
            }
        }

        /// <summary>
        /// Both null and empty input throw ArgumentNullException. A string made only of spaces
        /// passes this check and yields the bare prefix, because CreatePrefixed strips every space.
        /// </summary>
        public static string CreatePrefixedChannel(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            return CreatePrefixed(ChannelTagPrefix, value);
        }

        /// <summary>
        /// Follows the same rules as CreatePrefixedChannel, but uses the outing property prefix.
        /// </summary>
        public static string CreatePrefixedOutingProperty(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException(nameof(value));
            }

            return CreatePrefixed(OutingPropertyTagPrefix, value);
        }

        private static string CreatePrefixed(string prefix, string value)
        {
            // Spaces are removed and the text is lower-cased with invariant culture, so "Oil Temp"
            // becomes "com.qualefen.channel.oiltemp" whatever the current culture. Other
            // whitespace such as tabs is kept.
            return prefix + value.Replace(" ", string.Empty, StringComparison.Ordinal).ToLowerInvariant();
        }
    }
}
