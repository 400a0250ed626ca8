using System.Collections.Generic;
using Qualefen.Extensions;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// A default implementation of <see cref="IOutingUpdater"/>.
    /// </summary>
    public class OutingUpdater : IOutingUpdater
    {
        private readonly IOutingComponentUpdaterRepository m_outingComponentUpdaterRepository;

        /// <summary>
        /// Initialises an instance of the <see cref="OutingUpdater"/> class. 
        /// </summary>
        /// <param name="outingComponentUpdaterRepository">A repository of all <see cref="IOutingComponentUpdater"/> instances.</param>
        public OutingUpdater(IOutingComponentUpdaterRepository outingComponentUpdaterRepository)
        {
            // The updater is kept for the life of this instance, so a null repository fails at
            // construction rather than on the first update.
            m_outingComponentUpdaterRepository = outingComponentUpdaterRepository.ThrowIfNull(nameof(outingComponentUpdaterRepository));
        }

        /// <inheritdoc />
        public void Update(IOuting outing, int majorVersion, IOutingUpdaterCache outingUpdaterCache)
        {
            outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));
            outing.ThrowIfNull(nameof(outing));
            // Components run in the order the repository yields them for this major version; if
            // none apply, the outing is left unchanged.
            IEnumerable<IOutingComponentUpdater> components = m_outingComponentUpdaterRepository.GetForMajorVersion(majorVersion);

            foreach (IOutingComponentUpdater component in components)
            {
                // All components share the same cache, so readings and beacons added by earlier
                // components are visible to later ones.
                component.Update(outing, outingUpdaterCache);
            }
        }
    }
}
