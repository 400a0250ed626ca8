/*
 * Turns a stored outing-property string into a typed value chosen by its type tag, and returns the
 * matching formatter that writes such a value back to a string. Most tags pair a parse helper with
 * a formatter that uses the same format, so a value read by ParseToType and written by the
 * formatter keeps its text. SI-value, legacy, string and unknown tags get no formatter here, and
 * the first and last of these are parsed by DataType through the value parser. The helpers throw
 * on malformed text, and nothing here catches it.
 */
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Globalization;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class OutingPropertyValueConverter : IOutingPropertyValueConverter
    {
        private readonly IValueParser m_valueParser;
        /// <summary>
        /// Resolved only when an unknown type tag is logged.
        /// </summary>
        private readonly Lazy<ILogger> m_logger;

        /// <summary>
        /// Space-separated form matching the version formatter, returned for a null Version.
        /// </summary>
        private const string s_emptyVersionString = "0 0 0";
        private static readonly Version s_emptyVersion = new Version(0, 0, 0, 0);

        public OutingPropertyValueConverter(IValueParser valueParser,
                                            Lazy<ILogger> logger)
        {
            m_valueParser = valueParser.ThrowIfNull(nameof(valueParser));
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        public object ParseToType(OutingProperty outingProperty)
        {
            outingProperty.ThrowIfNull(nameof(outingProperty));

            switch (outingProperty.OutingPropertyTypeTag.Value)
            {
                case "com.qualefen.outingpropertytype.sivalue":
                case "com.qualefen.outingpropertytype.legacy":
                    return m_valueParser.TryParseOrDefault(outingProperty.DataType, outingProperty.Value);

                case "com.qualefen.outingpropertytype.datetime":
                    // The other branch gives default its type, so a null value returns a boxed
                    // default DateTimeOffset, not null. The epoch-ticks and ticks cases behave the
                    // same way.
                    return outingProperty.Value != null
                        ? ConvertToDateTimeOffset(outingProperty.Value) : default;

                case "com.qualefen.outingpropertytype.epochticks":
                    return outingProperty.Value != null
                        ? ConvertToDateTimeUTC(outingProperty.Value) : default;

                case "com.qualefen.outingpropertytype.guid":
                    return outingProperty.Value != null
                        ? ConvertToGuid(outingProperty.Value) : Guid.Empty;

                case "com.qualefen.outingpropertytype.timezone":
                case "com.qualefen.outingpropertytype.nullterminatedstring":
                    // Trim removes NUL characters at both ends only; a null value becomes an empty
                    // string.
                    return outingProperty.Value != null
                        ? outingProperty.Value.Trim('\0') : string.Empty;

                case "com.qualefen.outingpropertytype.ticks":
                    return outingProperty.Value != null
                        ? ConvertToTimeSpan(outingProperty.Value) : default;

                case "com.qualefen.outingpropertytype.version":
                    return outingProperty.Value != null
                        ? ConvertToVersion(outingProperty.Value) : s_emptyVersion;

                default:
                    m_logger.Value.Log(LogSeverity.Warning,
                        $"{outingProperty.OutingPropertyTypeTag.Value} is an unknown type, returning the value based on DataType ({outingProperty.DataType}).");

                    return m_valueParser.TryParseOrDefault(outingProperty.DataType, outingProperty.Value);
            }
        }

        public Func<object, string> GetParserToString(OutingPropertyTypeTag outingPropertyTypeTag)
        {
            // Any tag not listed, including sivalue and legacy, gets a null formatter.
            return outingPropertyTypeTag switch
            {
                { Value: "com.qualefen.outingpropertytype.epochticks" } => (value) => TryCastOrDefault<DateTime>(value).Ticks.ToString(CultureInfo.InvariantCulture),
                { Value: "com.qualefen.outingpropertytype.datetime" } => (value) => TryCastOrDefault<DateTimeOffset>(value).ToString("yyyy-MM-dd\\THH:mm:sszzz", CultureInfo.InvariantCulture),
                { Value: "com.qualefen.outingpropertytype.guid" } => (value) => TryCastOrDefault<Guid>(value).ToString(),
                { Value: "com.qualefen.outingpropertytype.ticks" } => (value) => TryCastOrDefault<TimeSpan>(value).Ticks.ToString(CultureInfo.InvariantCulture),
                { Value: "com.qualefen.outingpropertytype.version" } => (value) => ConvertVersionToStringOrDefault(value as Version),
                _ => null
            };
        }

        private static DateTime ConvertToDateTimeUTC(string value)
        {
            // The text is a DateTime tick count counted from DateTime.MinValue, and the result is
            // marked Utc. Non-numeric text throws FormatException.
            return new DateTime(long.Parse(value, CultureInfo.InvariantCulture), DateTimeKind.Utc);
        }

        private static DateTimeOffset ConvertToDateTimeOffset(string value)
        {
            return DateTimeOffset.ParseExact(value, "yyyy-MM-dd\\THH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        private static Guid ConvertToGuid(string value)
        {
            return Guid.Parse(value);
        }

        private static TimeSpan ConvertToTimeSpan(string value)
        {
            return TimeSpan.FromTicks(long.Parse(value, CultureInfo.InvariantCulture));
        }

        private static Version ConvertToVersion(string value)
        {
            Version version = Version.Parse(value.Replace(' ', '.'));
            return new Version(version.Major, version.Minor, 0, version.Build);
        }

        /// <summary>
        /// Only a boxed value of exactly T is unboxed. Anything else gives default(T): for example,
        /// a DateTimeOffset handed to the epoch-ticks formatter yields a default DateTime, which is
        /// written as "0".
        /// </summary>
        private static T TryCastOrDefault<T>(object value) where T : struct
        {
            return value switch
            {
                T actualValue => actualValue,
                _ => default
            };
        }

        private static string ConvertVersionToStringOrDefault(Version value)
        {
            if (value is null)
                return s_emptyVersionString;

            // Writes Major, Minor and Revision, the three parts that ConvertToVersion fills.
            return string.Format($"{value.Major} {value.Minor} {value.Revision}");
        }
    }
}
