using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly {
    /// <summary>
    /// Defines a type that provides the ability to create an instance of <see cref="IGpsAnomalyInfo"/>.
    /// </summary>
    public interface IGpsAnomalyInfoFactory {
        /// <summary>
        /// Creates an instance of <see cref="IGpsAnomalyInfo"/>.
        /// </summary>
        /// <param name="outing">An instance of <see cref="IOuting"/>.</param>
        /// <returns>The instance of <see cref="IGpsAnomalyInfo" />.</returns>
        IGpsAnomalyInfo Create(IOuting outing);
    }
}
