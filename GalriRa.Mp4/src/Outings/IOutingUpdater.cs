using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes an instance used to update the components/properties of an <see cref="IOuting"/> instance.
    /// </summary>
    public interface IOutingUpdater
    {
        /// <summary>
        /// Updates the components/properties of the supplied <paramref name="outing"/>.
        /// </summary>
        /// <param name="outing">The outing to update.</param>
        /// <param name="majorVersion">The major version of the outing.</param>
        /// <param name="outingUpdaterCache">An <see cref="IOutingUpdaterCache"/> instance containing channel readings.</param>
        void Update(IOuting outing, int majorVersion, IOutingUpdaterCache outingUpdaterCache);
    }
}
