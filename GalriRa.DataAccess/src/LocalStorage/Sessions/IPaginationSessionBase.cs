using LiteDB;
using System.ComponentModel;

namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    /// <summary>
    /// Shared state for paging through a user's documents sorted on one field. Each page returns at
    /// most MaxItemsPerPage items. Reset returns the session to its first page. Every query is
    /// scoped to one user through the expression built from the user ID.
    /// </summary>
    public interface IPaginationSessionBase
    {
        /// <summary>
        /// Gets the name of the property the session is sorting with.
        /// </summary>
        string SortFieldName { get; }

        /// <summary>
        /// Gets the maximum number of items to be returned per page.
        /// </summary>
        int MaxItemsPerPage { get; }

        /// <summary>
        /// Gets the sorting order of the associated <see cref="SortFieldName"/>.
        /// </summary>
        PaginationSortOrder SortOrder { get; }

        /// <summary>
        /// Resets the state of the session as if it were first initialized.
        /// </summary>
        void Reset();

        /// <summary>
        /// Creates a <see cref="BsonExpression"/> that can be used in order to retrieve
        /// a paginated set of documents.
        /// </summary>
        /// <param name="userId">The user ID that is being paginated.</param>
        /// <returns>A bson expression that can be passed to the collection find method.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        BsonExpression CreateUserIdExpression(string userId);
    }
}
