using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes an instance used to update specific components of an outing.
    /// </summary>
    public interface IOutingComponentUpdater
    {
        /// <summary>
        /// Updates the supplied instance of <see cref="IOuting"/>. 
        /// </summary>
        /// <param name="outing">The outing on which this operation is to be performed.</param>
        /// <param name="outingUpdaterCache">An instance of <see cref="IOutingUpdaterCache"/> that will facilitate temporary in-memory caching of outing properties and channel readings.</param>
        void Update(IOuting outing, IOutingUpdaterCache outingUpdaterCache);
    }
}
