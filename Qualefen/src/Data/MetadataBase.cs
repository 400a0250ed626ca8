using GalriRa.Tags.Schema;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Qualefen.Data
{
    /// <summary>
    /// Provides a base class for metadata for Qualefen Measurement System data tags.
    /// </summary>
    /// <invariant><see cref="UnitSchemesCache"/> is not <see langword="null"/>.</invariant>
    public abstract class MetadataBase : IMetadataBase
    {
        /// <summary>
        /// Maps each unit scheme to the unit used for this data. Entries are filled only through
        /// RegisterUnitScheme.
        /// </summary>
        private readonly IDictionary<UnitSchemeTag, UnitTag> m_unitSchemesCache;
        private readonly Lazy<ILogger> m_logger;

        /// <summary>
        /// Initialises a new instance of the <see cref="MetadataBase"/> class.
        /// </summary>
        /// <param name="tag">The tag that uniquely identifies the data.</param>
        /// <param name="quantityTag">The tag that identifies the type of data.</param>
        /// <param name="displayFormatString">The format string that controls the formatting of the data when converted to a <see cref="string"/>. If <see langword="null"/>, the default formatting is used.</param>
        /// <param name="defaultColor">The data's default color.</param>
        /// <param name="dictionaryFactory">Used to create the internal cache of unit schemes.</param>
        /// <param name="logger">Provides a logger.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dictionaryFactory"/> or <paramref name="logger"/> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><paramref name="tag"/> is <see langword="null" />, empty or consists solely of whitespace.</exception>
        protected MetadataBase(string tag, QuantityTag quantityTag, string displayFormatString, Color defaultColor, IDictionaryFactory dictionaryFactory, Lazy<ILogger> logger)
        {
            // The factory is checked before it is used; without the check, a null factory would
            // fail with a NullReferenceException rather than the documented ArgumentNullException.
            dictionaryFactory.ThrowIfNull(nameof(dictionaryFactory));

            m_unitSchemesCache = dictionaryFactory.Create<UnitSchemeTag, UnitTag>();
            // The logger is stored lazily and is resolved only when a lookup misses and a warning
            // must be logged.
            m_logger = logger.ThrowIfNull(nameof(logger));

            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            QuantityTag = quantityTag;
            DisplayFormatString = displayFormatString;
            DefaultColor = defaultColor;
        }

        /// <summary>
        /// Gets the dictionary of unit schemes.
        /// </summary>
        protected IDictionary<UnitSchemeTag, UnitTag> UnitSchemesCache => m_unitSchemesCache;

        /// <inheritdoc />
        public string Tag { get; }

        /// <inheritdoc />
        public QuantityTag QuantityTag { get; }

        /// <inheritdoc />
        public string DisplayFormatString { get; }

        /// <inheritdoc />
        public Color DefaultColor { get; }

        /// <inheritdoc />
        public UnitTag? GetUnitFor(UnitSchemeTag unitSchemeTag)
        {
            // A registered scheme returns its unit without logging anything.
            if (m_unitSchemesCache.TryGetValue(unitSchemeTag, out var unitTag))
            {
                return unitTag;
            }

            // An unregistered scheme is not treated as an error. A warning is logged and the SI
            // pseudo-unit is returned, so the result of the lookup is never null.
            m_logger.Value.Log(LogSeverity.Warning, $"Failed to get unregistered unit scheme '{unitSchemeTag}' for '{this.Tag}'.");
            return PseudoUnitTags.Si;
        }

        /// <inheritdoc />
        public void RegisterUnitScheme(UnitSchemeTag unitSchemeTag, UnitTag unitTag)
        {
            // The indexer overwrites an existing registration for the same scheme instead of
            // throwing on a duplicate.
            m_unitSchemesCache[unitSchemeTag] = unitTag;
        }
    }
}
