/*
 * Holds the settings shared by pagination sessions: the field sorted on, the page size and the
 * sort order. The constructor rejects a page size below 1 before checking the field name, so a bad
 * size is reported first. CreateUserIdExpression builds the per-user filter that subclasses
 * combine with their own conditions.
 */
using System;
using Qualefen.Extensions;

using LiteDB;

namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    public abstract class PaginationSessionBase : IPaginationSessionBase
    {
        /// <inheritdoc cref="IPaginationSessionBase.Reset" />
        public abstract void Reset();

        /// <inheritdoc cref="IPaginationSessionBase.SortFieldName" />
        public string SortFieldName { get; }

        /// <inheritdoc cref="IPaginationSessionBase.MaxItemsPerPage" />
        public int MaxItemsPerPage { get; set; }

        /// <inheritdoc cref="IPaginationSessionBase.SortOrder" />
        public PaginationSortOrder SortOrder { get; set; }

        protected PaginationSessionBase(string sortFieldName, int maxItemsPerPage, PaginationSortOrder sortOrder)
        {
            if (maxItemsPerPage < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(maxItemsPerPage), "Must be at least 1.");
            }

            SortFieldName = sortFieldName.ThrowIfNullOrWhiteSpace(nameof(sortFieldName));
            MaxItemsPerPage = maxItemsPerPage;
            SortOrder = sortOrder;
        }

        public BsonExpression CreateUserIdExpression(string userId)
        {
            userId.ThrowIfNullOrWhiteSpace(nameof(userId));

            // The field name is the literal "UserId", so it must match the key the stored
            // documents use for the user id.
            return Query.EQ("UserId", userId);
        }
    }
}
