/*
 * Translates MP4 property types into outing property type tags through a fixed lookup table built
 * once, when the class is first used. A type found in the table yields the tag stored there. Any
 * other value, including a number cast to the enum that names no member, yields a new legacy tag.
 */
using System.Collections.Generic;
using GalriRa.DataAccess;
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.Extensions
{
    /// <summary>
    /// Contains extensions that facilitate the conversion of <see cref="MP4PropertyType"/> into <see cref="OutingPropertyTypeTag"/> instances.
    /// </summary>
    public static class Mp4PropertyTypeExtensions
    {
        /// <summary>
        /// Holds eight entries, and each lookup of a listed type returns the same stored tag
        /// instance.
        /// </summary>
        private static readonly Dictionary<MP4PropertyType, OutingPropertyTypeTag> m_typeTagsRepository
            = new Dictionary<MP4PropertyType, OutingPropertyTypeTag>
            {
                { MP4PropertyType.NullTerminatedString, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.nullterminatedstring") },
                { MP4PropertyType.DateTime, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.datetime") },
                { MP4PropertyType.TimeZone, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.timezone") },
                { MP4PropertyType.EpochTicks, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.epochticks") },
                { MP4PropertyType.GuidType, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.guid") },
                { MP4PropertyType.SIValue, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.sivalue") },
                { MP4PropertyType.Version, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.version") },
                { MP4PropertyType.Ticks, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.ticks") }
            };

        /// <summary>
        /// Converts the <see cref="MP4PropertyType"/> into an <see cref="OutingPropertyTypeTag"/> instance.
        /// </summary>
        /// <param name="type">The <see cref="MP4PropertyType"/> to convert.</param>
        /// <returns>The resulting <see cref="OutingPropertyTypeTag"/> instance.</returns>
        public static OutingPropertyTypeTag ConvertToTag(this MP4PropertyType type)
        {
            // A single TryGetValue both tests whether the type is listed and fetches its tag.
            if (!m_typeTagsRepository.TryGetValue(type, out OutingPropertyTypeTag typeTag))
            {
                // Reached for every type outside the eight listed, and builds a fresh legacy tag
                // on each call instead of reusing one.
                return new OutingPropertyTypeTag("com.qualefen.outingpropertytype.legacy");
            }
            else
            {
                return typeTag;
            }
        }
    }
}
