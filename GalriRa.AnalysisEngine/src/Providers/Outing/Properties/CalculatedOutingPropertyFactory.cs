namespace GalriRa.AnalysisEngine.Providers.Outing.Properties
{
    using System.Threading.Tasks;
    using GalriRa.DataAccess.Documents;
    using Qualefen.Extensions;

    /// <summary>
    /// Defines a factory object for generating a calculated outing property.
    /// </summary>
    public abstract class CalculatedOutingPropertyFactory : ICalculatedOutingPropertyFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedOutingPropertyFactory"/> class.
        /// </summary>
        /// <param name="tag">The unique tag that identifies the property.</param>
        /// <param name="outingPropertyFactory">A factory used to create outing properties.</param>
        protected CalculatedOutingPropertyFactory(string tag, IOutingPropertyFactory outingPropertyFactory)
        {
            // The tag becomes the key in the factory repository, so it must be non-blank and
            // unique across factories.
            this.Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            this.OutingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
        }

        /// <summary>
        /// Gets the factory used to create outing properties.
        /// </summary>
        protected IOutingPropertyFactory OutingPropertyFactory { get; }

        /// <inheritdoc/>
        public string Tag { get; }

        /// <inheritdoc/>
        public abstract Task<IOutingProperty> CreateAsync(IOutingDataProvider outingDataProvider, System.Threading.CancellationToken cancellationToken = default);
    }
}
