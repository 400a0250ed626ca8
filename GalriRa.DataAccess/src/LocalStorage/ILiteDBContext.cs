using System;

namespace GalriRa.DataAccess.LocalStorage
{
    /// <summary>
    /// Defines the contract for a context that holds an open <see cref="ILiteDatabase"/>.
    /// </summary>
    public interface ILiteDBContext : IDisposable
    {
        /// <summary>
        /// Gets the database instance held by this context.
        /// </summary>
        ILiteDatabase Instance { get; }
    }
}
