using System;

namespace GalriRa.DataAccess.Services
{
    /// <summary>
    /// Defines the contract for a service that is used to generate default names
    /// for outings.
    /// </summary>
    public interface IOutingDefaultNameService
    {
        /// <summary>
        /// Generates an outing name with a default title and numeric surfix.
        /// The numeric surfix is scoped to each day, and is not globally incremental.
        /// </summary>
        /// <param name="timestamp">The date time to use as the basis for the name generation.</param>
        string Generate(DateTime timestamp);
    }
}
