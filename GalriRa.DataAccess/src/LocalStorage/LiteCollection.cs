/*
 * Wraps a LiteDB collection behind the program's own ILiteCollection interface, passing each call
 * unchanged to the wrapped LiteDB collection and returning its result.
 */
using System.Linq.Expressions;
using LiteDB;

namespace GalriRa.DataAccess.LocalStorage;

[ExcludeFromCodeCoverage]
public class LiteCollection<TInternalDocument> : ILiteCollection<TInternalDocument>
{
    private readonly LiteDB.ILiteCollection<TInternalDocument> m_collection;

    /// <summary>
    /// LiteDatabase.GetCollection builds instances of this class around the collection LiteDB
    /// returns.
    /// </summary>
    internal LiteCollection(LiteDB.ILiteCollection<TInternalDocument> collection)
    {
        m_collection = collection;
    }

    public BsonValue Insert(TInternalDocument document) => m_collection.Insert(document);

    public bool Delete(BsonValue id) => m_collection.Delete(id);

    public int DeleteMany(BsonExpression predicate) => m_collection.DeleteMany(predicate);

    /// <summary>
    /// With the default skip of 0 and limit of int.MaxValue, every matching document is returned.
    /// </summary>
    public IEnumerable<TInternalDocument> Find(BsonExpression predicate, int skip = 0, int limit = int.MaxValue) => m_collection.Find(predicate, skip, limit);

    public ILiteQueryable<TInternalDocument> CreateLiteQueryable() => m_collection.Query();

    public TInternalDocument FindOne(BsonExpression predicate) => m_collection.FindOne(predicate);

    public TInternalDocument FindById(BsonValue id) => m_collection.FindById(id);

    /// <summary>
    /// Filters with the where expression and then projects with the select expression, so results
    /// are raw BsonDocuments shaped by the projection rather than TInternalDocument instances.
    /// </summary>
    public IEnumerable<BsonDocument> Query(BsonExpression wherePredicate, BsonExpression selectPredicate)
    {
        return m_collection.Query().Where(wherePredicate).Select(selectPredicate).ToEnumerable();
    }

    public bool Update(TInternalDocument document) => m_collection.Update(document);

    /// <summary>
    /// The bulk overloads return how many documents were written instead of a single success flag.
    /// </summary>
    public int Update(IEnumerable<TInternalDocument> documents) => m_collection.Update(documents);

    public bool Upsert(TInternalDocument document) => m_collection.Upsert(document);

    public int Upsert(IEnumerable<TInternalDocument> documents) => m_collection.Upsert(documents);

    /// <summary>
    /// Creates an index on the selected key if one doesn't exist yet; with unique set, LiteDB
    /// rejects documents that duplicate the key.
    /// </summary>
    public bool EnsureIndex<TKey>(Expression<Func<TInternalDocument, TKey>> keySelector, bool unique = false) => m_collection.EnsureIndex(keySelector, unique);
}
