using GalriRa.Persistence.InternalDocuments;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.LocalStorage
{
    /// <summary>
    /// Defines the contract for an adapter that exposes a LiteDbDatabase object.
    /// </summary>
    public interface ILiteDatabase : IDisposable
    {
        /// <summary>
        /// Obtains a collection of type <typeparamref name="TInternalDocument"/>
        /// using the name of the collection name as the type name. If the collection
        /// doesn't exist, it created otherwise the existing instance is obtained.
        /// </summary>
        /// <typeparam name="TInternalDocument">The type associated with the collection.</typeparam>
        ILiteCollection<TInternalDocument> GetCollection<TInternalDocument>();

        /// <summary>
        /// Obtains a collection of type <typeparamref name="TInternalDocument"/>.
        /// If the collection doesn't exist, it created otherwise the existing instance is obtained.
        /// </summary>
        /// <typeparam name="TInternalDocument">The type associated with the collection.</typeparam>
        /// <param name="name">The name of the collection to obtain.</param>
        ILiteCollection<TInternalDocument> GetCollection<TInternalDocument>(string name);

        /// <summary>
        /// Gets an enumerable of all the collection names residing within this collection.
        /// </summary>
        IEnumerable<string> CollectionNames { get; }

        /// <summary>
        /// Rebuilds the database file using the given password.
        /// </summary>
        void Rebuild(string password);
    }
}
