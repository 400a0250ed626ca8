using System.Collections.Generic;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes a repository of all <see cref="IOutingComponentUpdater"/> instances.
    /// </summary>
    public interface IOutingComponentUpdaterRepository
    {
        /// <summary>
        /// Gets all available <see cref="IOutingComponentUpdater"/> instances applicable to the specified major version.
        /// </summary>
        /// <param name="majorVersion">The major version of the outing.</param>
        IEnumerable<IOutingComponentUpdater> GetForMajorVersion(int majorVersion);
    }
}
