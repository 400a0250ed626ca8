using System;

namespace GalriRa.DataAccess.Data
{
    /// <summary>
    /// Factory for creating <see cref="IAperiodicSample{T}"/>s.
    /// </summary>
    public interface IAperiodicSampleFactory
    {
        /// <summary>
        /// Creates a new <see cref="IAperiodicSample{T}"/>.
        /// </summary>
        IAperiodicSample<T> Create<T>(TimeSpan timestamp, T value) where T : struct;
    }
}
