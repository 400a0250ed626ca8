namespace GalriRa.AnalysisEngine.Providers.Outing.Properties
{
    using System.Collections.Generic;
    using System.Linq;
    using Qualefen.Extensions;

    /// <summary>
    /// Implements a repository of calculated outing property factories.
    /// </summary>
    public class CalculatedOutingPropertyFactoryRepository : ICalculatedOutingPropertyFactoryRepository
    {
        private readonly IReadOnlyDictionary<string, ICalculatedOutingPropertyFactory> m_factories;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedOutingPropertyFactoryRepository" /> class.
        /// </summary>
        /// <param name="calculatedOutingPropertyFactories">A collection of property factories.</param>
        public CalculatedOutingPropertyFactoryRepository(IEnumerable<ICalculatedOutingPropertyFactory> calculatedOutingPropertyFactories)
        {
            calculatedOutingPropertyFactories.ThrowIfNull(nameof(calculatedOutingPropertyFactories));
            // ToDictionary throws ArgumentException when two factories share a tag, so duplicate
            // tags make construction fail rather than letting one factory silently win.
            m_factories = calculatedOutingPropertyFactories.ToDictionary(f => f.Tag, f => f);
        }

        /// <inheritdoc/>
        public IEnumerable<string> Tags => m_factories.Keys;

        /// <inheritdoc/>
        public bool HasFactory(string tag)
        {
            // Blank tags throw rather than returning false, matching the rule that every
            // registered tag is non-blank.
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            return m_factories.ContainsKey(tag);
        }

        /// <inheritdoc/>
        public bool TryGetFactory(string tag, out ICalculatedOutingPropertyFactory factory)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            return m_factories.TryGetValue(tag, out factory);
        }
    }
}
