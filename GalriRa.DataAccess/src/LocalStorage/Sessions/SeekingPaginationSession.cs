/*
 * Implements keyset (seek) pagination over one user's documents in a LiteDB collection. Instead of
 * skipping rows, each page after the first is selected by comparing the sort field, inclusively,
 * with the last value seen. Ids of documents already returned with that same value are excluded,
 * so ties across a page boundary are neither lost nor repeated. A page is fetched by calling
 * GenerateSeekExpression, running the query, then passing the page's (id, value) pairs in result
 * order to UpdateSeekComponents, with ExtractSeekField reading each value. The next
 * GenerateSeekExpression reads the state that call left, and Reset goes back to the first page.
 */
using System;
using System.Collections.Generic;

using GalriRa.Persistence.InternalDocuments;

using Qualefen.Extensions;

using LiteDB;

namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    public class SeekingPaginationSession<TInternalDocument>
            : PaginationSessionBase,
              ISeekingPaginationSession<TInternalDocument>
              where TInternalDocument : DocumentBase
    {
        private const string s_idField = "_id";

        private readonly Func<TInternalDocument, BsonValue> m_seekFieldExtractor;

        /// <summary>
        /// Sort value of the last document passed to UpdateSeekComponents; it is null before the
        /// first update.
        /// </summary>
        private BsonValue m_seekValue;
        /// <summary>
        /// Ids of already returned documents whose sort value equals m_seekValue; each is excluded
        /// from the next page.
        /// </summary>
        private IReadOnlyList<Guid> m_seekValueDocumentIds = Array.Empty<Guid>();
        /// <summary>
        /// True until the first expression is generated, and again after Reset.
        /// </summary>
        private bool m_isInitialPage;

        public SeekingPaginationSession(string seekFieldName, int maxItemsPerPage,
                                        PaginationSortOrder sortOrder,
                                        Func<TInternalDocument, BsonValue> seekFieldExtractor)
            : base(seekFieldName, maxItemsPerPage, sortOrder)
        {
            m_seekFieldExtractor = seekFieldExtractor ??
                                   throw new ArgumentNullException(nameof(seekFieldExtractor));

            m_isInitialPage = true;
        }

        public LiteDB.BsonExpression GenerateSeekExpression(string userId)
        {
            userId.ThrowIfNullOrWhiteSpace(nameof(userId));

            LiteDB.BsonExpression seekExpression;
            var userIdExpression = CreateUserIdExpression(userId);
            var seekValue = m_seekValue;
            var valueDocumentIds = m_seekValueDocumentIds;

            if (!m_isInitialPage)
            {
                // Descending pages take values at or below the seek value, and ascending pages
                // take values at or above it. The bound is inclusive so documents tied with the
                // last one seen stay reachable.
                var documentExpressions = new List<LiteDB.BsonExpression>()
                {
                    SortOrder == PaginationSortOrder.Descending ?
                    Query.LTE(SortFieldName, seekValue) :
                    Query.GTE(SortFieldName, seekValue),
                    userIdExpression
                };

                // Example: a descending page ending with values 9, 7, 7 for ids A, B, C leaves
                // seek value 7 and ids C, B. The next filter is then sort <= 7, _id not C and _id
                // not B.
                foreach (var documentId in valueDocumentIds)
                {
                    documentExpressions.Add(Query.Not(s_idField, documentId.ToString()));
                }

                seekExpression = Query.And(documentExpressions.ToArray());
            }
            else
            {
                seekExpression = createInitialPageExpression();
            }

            LiteDB.BsonExpression createInitialPageExpression()
            {
                var initialPageExpression = userIdExpression;

                // Generating the first page's filter is what moves the session off its initial
                // page, so a second call builds a seek filter even with no update in between.
                m_isInitialPage = false;

                return initialPageExpression;
            }

            return seekExpression;
        }

        public BsonValue ExtractSeekField(TInternalDocument document)
            => m_seekFieldExtractor(document ?? throw new ArgumentNullException(nameof(document)));

        /// <param name="seekFields">The seek fields obtained from the documents iterated so far.</param>
        public void UpdateSeekComponents(IReadOnlyList<(Guid, BsonValue)> seekFields)
        {
            if (seekFields is null)
            {
                throw new ArgumentNullException(nameof(seekFields));
            }

            // An empty page clears the seek value and ids but leaves the session off its initial
            // page; only Reset restores the initial page.
            if (seekFields.Count == 0)
            {
                m_seekValue = null;
                m_seekValueDocumentIds = Array.Empty<Guid>();

                return;
            }

            var lastIndex = seekFields.Count - 1;
            var newSeekValue = seekFields[lastIndex].Item2;
            var documentIds = new List<Guid>() { seekFields[lastIndex].Item1 };

            // If the page ends on the previous seek value, the earlier ids are kept too, so the
            // exclusion list grows across consecutive pages of ties.
            if (newSeekValue == m_seekValue)
            {
                //...Append existing ids...
                documentIds.AddRange(m_seekValueDocumentIds);
            }

            //...Swap with new seek value...
            m_seekValue = newSeekValue;

            if (seekFields.Count > 1)
            {
                // Walks back from the second-to-last entry, collecting ids while their value
                // equals the new seek value, and stops at the first different one. This relies on
                // the list being in result order.
                for (var i = seekFields.Count - 2; i >= 0; --i)
                {
                    if (seekFields[i].Item2 != newSeekValue)
                    {
                        //...Edge of sets...
                        break;
                    }

                    documentIds.Add(seekFields[i].Item1);
                }
            }

            m_seekValueDocumentIds = documentIds;

            return;
        }

        /// <inheritdoc cref="IPaginationSessionBase.Reset" />
        public override void Reset()
        {
            m_isInitialPage = true;
            m_seekValue = null;
            m_seekValueDocumentIds = Array.Empty<Guid>();
        }
    }
}
