/*
 * Builds a new SeekingPaginationSession for any internal document type. It passes the sort field,
 * page size, sort order and seek-value extractor straight to the session's constructor, which
 * validates them, so each call gets its own independent paging state.
 */
using System;

using GalriRa.Persistence.InternalDocuments;
using LiteDB;

namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    public class SeekingPaginationSessionFactory : ISeekingPaginationSessionFactory
    {
        public ISeekingPaginationSession<TInternalDocument> Create<TInternalDocument>(
                string sortFieldName,
                int maxItemsPerPage,
                PaginationSortOrder sortOrder,
                Func<TInternalDocument, BsonValue> seekFieldExtractor)
                where TInternalDocument : DocumentBase

            => new SeekingPaginationSession<TInternalDocument>(sortFieldName,
                                                               maxItemsPerPage,
                                                               sortOrder,
                                                               seekFieldExtractor);
    }
}
