using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for deserializing aperiodic samples.
    /// </summary>
    public interface IAperiodicChannelDataReader
    {
        /// <summary>
        /// Deserializes the <see cref="IAperiodicSample{T}"/>s contained within <paramref name="buffer"/>.
        /// </summary>
        IEnumerable<IAperiodicSample<T>> Deserialize<T>(byte[] buffer) where T : struct;
    }
}
