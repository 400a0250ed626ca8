using GalriRa.Persistence;
using GalriRa.Persistence.InternalDocuments;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GalriRa.DataAccess.LocalStorage
{
    /// <summary>
    /// Defines the contract for a collection that can hold documents and can be
    /// queried in order to retrieve them.
    /// </summary>
    /// <typeparam name="TInternalDocument">The type of document held within the colection.</typeparam>
    public interface ILiteCollection<TInternalDocument>
    {
        /// <summary>
        /// Inserts the provided <paramref name="document"/> into this collection.
        /// </summary>
        /// <param name="document">The document to insert into this collection.</param>
        /// <returns>A <see cref="BsonValue"/> holding the key
        /// of the document in this collection.</returns>
        BsonValue Insert(TInternalDocument document);

        /// <summary>
        /// Deletes the document with the provided <paramref name="id"/> from
        /// within this collection.
        /// </summary>
        /// <param name="id">The key of the document to delete.</param>
        /// <returns>True if the document was deleted, otherwise false.</returns>
        bool Delete(BsonValue id);

        /// <summary>
        /// Deletes all documents that correspond to the predicate expression provided
        /// within this collection.
        /// </summary>
        /// <param name="predicate">The criteria of the documents to delete.</param>
        /// <returns>The number of documents deleted.</returns>
        int DeleteMany(BsonExpression predicate);

        /// <summary>
        /// Finds all documents that satisfy the provided <paramref name="predicate"/>.
        /// </summary>
        /// <param name="predicate">The criteria to search for.</param>
        /// <param name="skip">The number of documents to skip, relative to the order of the collection.</param>
        /// <param name="limit">The maximum number of documents to return.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of documents that satisfy the provided criteria.</returns>
        IEnumerable<TInternalDocument> Find(BsonExpression predicate, int skip = 0, int limit = int.MaxValue);

        /// <summary>
        /// Creates a <see cref="ILiteQueryable{TDocument}"/> that is used to query for objects that match a specified query predicate.
        /// </summary>
        ILiteQueryable<TInternalDocument> CreateLiteQueryable();

        /// <summary>
        /// Finds the first document in this collection that matches the provided
        /// <paramref name="predicate"/> and returns it.
        /// </summary>
        /// <param name="predicate">The search criteria use to find the document.</param>
        /// <returns>The first document in the collection that matches the search criteria or
        /// the default value if none could be found.</returns>
        TInternalDocument FindOne(BsonExpression predicate);

        /// <summary>
        /// Finds the document with the given <paramref name="id"/> in this collection
        /// and returns it.
        /// </summary>
        /// <param name="id">The <see cref="BsonValue"/> corresponding to the document to find.</param>
        /// <returns>The document with the given <paramref name="id"/> in the collection or
        /// the default value if none could be found.</returns>
        TInternalDocument FindById(BsonValue id);

        /// <summary>
        /// Query results from this collection where-clause a BsonExpression predicate, returning
        /// results back as a Dictionary using select field and usable in mapping all the class result
        /// </summary>
        /// <param name="wherePredicate">A filter function to test each element</param>
        /// <param name="selectPredicate">A selector projection to return in resultset</param>
        public IEnumerable<BsonDocument> Query(BsonExpression wherePredicate, BsonExpression? selector);

        /// <summary>
        /// Updates the provided <paramref name="document"/> within this collection.
        /// </summary>
        /// <param name="document">The document to update.</param>
        /// <returns>True if the document was updated, otherwise false.</returns>
        bool Update(TInternalDocument document);

        /// <summary>
        /// Updates the provided <paramref name="documents"/> within this collection.
        /// </summary>
        /// <param name="documents">The collection of documents to update.</param>
        /// <returns>The total number of documents updated.</returns>
        int Update(IEnumerable<TInternalDocument> documents);

        /// <summary>
        /// Inserts the provided <paramref name="document"/> into this collection,
        /// or updates the existing document with the same <see cref="IIdentifiable{TKey}.Id"/>.
        /// </summary>
        /// <param name="document">The document to insert or update within the collection.</param>
        /// <returns>True if <paramref name="document"/> was inserted, informs of an update otherwise.</returns>
        bool Upsert(TInternalDocument document);

        /// <summary>
        /// Inserts the provided <paramref name="documents"/> into this collection,
        /// or updates the existing documents with the same <see cref="IIdentifiable{TKey}.Id"/>.
        /// </summary>
        /// <param name="documents">The documents to insert or update within the collection.</param>
        /// <returns>The number of documents inserted.</returns>
        int Upsert(IEnumerable<TInternalDocument> documents);

        /// <summary>
        /// Creates an index for a given key expression.
        /// </summary>
        /// <typeparam name="TKey">The type of the key the expression will be on.</typeparam>
        /// <param name="keySelector">The expression to index.</param>
        /// <param name="unique">Whether or not the index will be unique.</param>
        bool EnsureIndex<TKey>(Expression<Func<TInternalDocument, TKey>> keySelector, bool unique = false);
    }
}
