using System.Collections.Generic;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Defines the mechanism for deserializing periodic samples.
    /// </summary>
    public interface IPeriodicChannelDataReader
    {
        /// <summary>
        /// Deserializes the values contained within <paramref name="buffer"/>.
        /// </summary>
        IEnumerable<T> Deserialize<T>(byte[] buffer) where T : struct;
    }
}
