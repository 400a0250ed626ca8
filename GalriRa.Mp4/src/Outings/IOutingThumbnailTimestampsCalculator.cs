using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Describes a component that identifies the start and end timestamps that best encompasses the thumbnail detection zone.
    /// </summary>
    public interface IOutingThumbnailTimestampsCalculator
    {
        /// <summary>
        /// Calculates the best thumbnail start and end timestamps for the specified <paramref name="outing"/> based on the platform-specific logic
        /// contained inside the implementing instances.
        /// </summary>
        /// <param name="outing">The <see cref="IOuting"/> that contains location and timestamp details.</param>
        /// <param name="outingUpdaterCache">The <see cref="IOutingUpdaterCache"/> instance that contains details of all data collected from the recording.</param>
        /// <returns>A tuple containing the start and end <see cref="TimeSpan"/> instances, or a time that best encapsulates the detection zone.</returns>
        (TimeSpan Start, TimeSpan End) Calculate(IOuting outing, IOutingUpdaterCache outingUpdaterCache);
    }
}
