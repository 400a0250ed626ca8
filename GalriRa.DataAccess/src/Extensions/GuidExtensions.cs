/*
 * Formats a Guid in the hyphenated "D" form with invariant culture, so the text does not vary with
 * the current culture.
 */
namespace GalriRa.DataAccess.Extensions
{
    using System;
    using System.Globalization;

    public static class GuidExtensions
    {
        public static string ToSerializationString(this Guid guid) => guid.ToString("D", CultureInfo.InvariantCulture);
    }
}
