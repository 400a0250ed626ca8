/*
 * Makes sure an outing carries a usable type tag. Update returns at once when the outing already
 * has a tag that is neither the default value nor the "none" tag. Otherwise it looks for a string
 * outing property holding the type tag, and if the value is non-blank and valid it copies it into
 * the type tag. In every other case it logs a warning and sets the "none" tag, so an outing always
 * leaves Update with some tag set.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.Extensions;
using GalriRa.Mp4.Outings;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;

namespace GalriRa.Mp4.v5.Outings
{
    public class OutingTypeUpdater : IOutingTypeUpdater
    {
        /// <summary>
        /// Fallback tag. Its value is the same string that Update compares against, so an outing
        /// that received it is examined again on a later Update.
        /// </summary>
        private static readonly OutingTypeTag s_defaultOutingTypeTag = new OutingTypeTag("com.qualefen.outingtype.none");
        /// <summary>
        /// Lazy, so the logger is only created when the warning path is first taken.
        /// </summary>
        private readonly Lazy<ILogger> m_logger;

        public OutingTypeUpdater([ValidatedNotNull] Lazy<ILogger> logger)
        {
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        public void Update(
            [ValidatedNotNull] IOuting outing,
            [ValidatedNotNull] IOutingUpdaterCache outingUpdaterCache)
        {
            outing.ThrowIfNull(nameof(outing));
            outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));

            // If new-style tag is already set, we don't need to do any updating
            if (outing.TypeTag != default(OutingTypeTag) && outing.TypeTag.Value != "com.qualefen.outingtype.none")
            {
                return;
            }

            // A missing property gives success false, so the tag stays null and the fallback path
            // follows.
            var (success, outingTypeProperty) = outing.OutingProperties.TryGet<string>("com.qualefen.outingproperty.outing.type.tag");
            var outingTypeTag = success ? AsOutingTypeTag(outingTypeProperty!) : null;

            if (outingTypeTag is not null && outingTypeTag.Value.IsValid())
            {
                outing.UpdateTypeTag(outingTypeTag.Value);
            }
            else
            {
                // Reached for a missing property, for a blank value such as "  " (which
                // AsOutingTypeTag turns into null), or for a tag whose IsValid check fails.
                m_logger.Value.Log(LogSeverity.Warning, $"Invalid outing type tag for outing {outing.Id} - setting to {s_defaultOutingTypeTag}");
                outing.UpdateTypeTag(s_defaultOutingTypeTag);
            }
        }

        /// <summary>
        /// Returns null for null, empty or whitespace values, so Update treats them the same as a
        /// missing property.
        /// </summary>
        private static OutingTypeTag? AsOutingTypeTag(IOutingProperty<string> outingProperty)
        {
            if (string.IsNullOrWhiteSpace(outingProperty.Value))
            {
                return null;
            }

            return new OutingTypeTag(outingProperty.Value);
        }
    }
}
