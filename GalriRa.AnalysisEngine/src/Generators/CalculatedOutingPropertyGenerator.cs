namespace GalriRa.AnalysisEngine.Generators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using GalriRa.AnalysisEngine.Providers.Outing;
    using GalriRa.AnalysisEngine.Providers.Outing.Properties;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.InternalDocuments;
    using Outing = GalriRa.DataAccess.InternalDocuments.Outing;
    using Qualefen.Extensions;
    using Qualefen.Threading;
    using static Qualefen.Extensions.StringExtensions;

    /// <summary>
    /// Represents an entity which generates <see cref="IOutingProperty"/> for a specific <see cref="IOuting"/> when requested.
    /// </summary>
    public class CalculatedOutingPropertyGenerator : ICalculatedOutingPropertyGenerator
    {
        /// <summary>
        /// The <see cref="IOutingDataProvider"/> for the outing being generated.
        /// </summary>
        private readonly IOutingDataProvider m_outingDataProvider;

        /// <summary>
        /// Specifies a <see cref="ICalculatedOutingPropertyFactoryRepository"/> to use.
        /// </summary>
        private readonly ICalculatedOutingPropertyFactoryRepository m_calculatedOutingPropertyFactoryRepository;

        /// <summary>
        /// Specifies an <see cref="ILocalRepository{TDocument, TInternalDocument}"/> for accessing local <see cref="IOuting"/> documents.
        /// </summary>
        private readonly ILocalRepository<IOuting, Outing> m_outingRepository;

        /// <summary>
        /// Specifies a <see cref="ISemaphoreSlim"/> for synchronising access to instance members.
        /// </summary>
        private readonly ISemaphoreSlim m_semaphore;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedOutingPropertyGenerator"/> class.
        /// </summary>
        /// <param name="outingDataProvider">The <see cref="IOutingDataProvider"/> to use.</param>
        /// <param name="calculatedOutingPropertyFactoryRepository">The <see cref="ICalculatedOutingPropertyFactoryRepository"/> to use.</param>
        /// <param name="semaphoreFactory">The <see cref="ISemaphoreSlim"/> factory to use.</param>
        /// <param name="outingRepository">Specifies an <see cref="ILocalRepository{TDocument, TInternalDocument}"/> for accessing local <see cref="IOuting"/> documents.</param>
        public CalculatedOutingPropertyGenerator(
            IOutingDataProvider outingDataProvider,
            ICalculatedOutingPropertyFactoryRepository calculatedOutingPropertyFactoryRepository,
            Func<ISemaphoreSlim> semaphoreFactory,
            ILocalRepository<IOuting, Outing> outingRepository)
        {
            // The factory is checked here but called last, after the other dependencies have been
            // validated.
            ThrowHelper.ThrowIfNull(semaphoreFactory, nameof(semaphoreFactory));

            m_outingDataProvider = ThrowHelper.ThrowIfNull(outingDataProvider, nameof(outingDataProvider));
            m_calculatedOutingPropertyFactoryRepository = ThrowHelper.ThrowIfNull(
                calculatedOutingPropertyFactoryRepository,
                nameof(calculatedOutingPropertyFactoryRepository));

            m_outingRepository = ThrowHelper.ThrowIfNull(outingRepository, nameof(outingRepository));

            // Each generator owns its own semaphore, so calls on one instance are serialised but
            // calls on separate instances are not.
            m_semaphore = semaphoreFactory.Invoke();
        }

        /// <summary>
        /// Gets the supported calculated outing property tags.
        /// </summary>
        public IEnumerable<string> Tags
        {
            get { return m_calculatedOutingPropertyFactoryRepository.Tags; }
        }

        /// <summary>
        /// Attempts to get a calculated outing property and persists the result for the
        /// <see cref="IOuting"/>. The result will be <c>null</c> if the tag is not known or an internal failure occurs
        /// during the calculation.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="cancellationToken">The cancellation notification.</param>
        /// <returns>True when the <see cref="IOutingProperty"/> was created; otherwise False.</returns>
        public async Task<(bool success, IOutingProperty value)> TryGetAndPersistForAsync(string tag, CancellationToken cancellationToken = default(CancellationToken))
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            // A single tag goes through the batch overload, so it shares the same lock, lookup and
            // persistence path.
            var result = (await TryGetAndPersistForAsync(new[] { tag }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).FirstOrDefault();

            // Null means the tag was not cached and was either unknown, not generated for a
            // non-local outing, or had a factory that returned null.
            return (success: result != null, result);
        }

        /// <summary>
        /// Attempts to get the calculated properties and persists the results for the
        /// <see cref="IOuting"/>. Tags which do not exist will not be returned.
        /// </summary>
        /// <param name="tags">The enumeration containing the tags.</param>
        /// <param name="cancellationToken">The cancellation notification.</param>
        /// <returns>The enumeration of <see cref="IOutingProperty"/> instances which were found or created.</returns>
        public async Task<IEnumerable<IOutingProperty>> TryGetAndPersistForAsync(
            IEnumerable<string> tags,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the enumeration itself is checked; its items are passed straight to the
            // property lookup.
            ThrowHelper.ThrowIfNull(tags, nameof(tags));

            var results = new List<IOutingProperty>();

            // The lock covers the whole batch, so concurrent callers cannot compute and store the
            // same property twice on this instance.
            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                // The outing is read once per batch, so every tag is stored on the same instance.
                var outing = m_outingDataProvider.Outing;

                foreach (var tag in tags)
                {
                    // Try to get from cache
                    var (success, outingProperty) = outing.OutingProperties.TryGet(tag);

                    // or generate
                    if (!success
                        && outing.IsLocal
                        && m_calculatedOutingPropertyFactoryRepository.TryGetFactory(tag, out var factory))
                    {
                        // Generation happens only for local outings; for others a property that is
                        // not cached is left out of the results.
                        outingProperty = await factory.CreateAsync(m_outingDataProvider, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                        // A null from the factory is treated as a failed calculation and is
                        // neither stored nor returned.
                        if (outingProperty != null)
                        {
                            outing.OutingProperties.InsertOrUpdate(outingProperty);
                            // The outing is written back after each new property, so earlier
                            // results are already stored if a later factory fails.
                            m_outingRepository.Update(outing, true);
                        }
                    }

                    if (outingProperty != null)
                    {
                        results.Add(outingProperty);
                    }
                }
            }
            // Unknown or failed tags are left out, so the result may be shorter than the input and
            // loses the link to input order.
            return results;
        }
    }
}
