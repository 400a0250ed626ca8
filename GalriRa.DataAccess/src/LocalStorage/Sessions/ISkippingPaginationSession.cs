using LiteDB;

namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    /// <summary>
    /// Offset pagination driven by a page number. The sort order is settable here, hiding the
    /// read-only base property so that callers can flip direction mid-session. With 20 items per
    /// page, page 3 skips 60 documents, assuming the page number is counted from zero.
    /// </summary>
    public interface ISkippingPaginationSession : IPaginationSessionBase
    {
        /// <summary>
        /// Gets or sets the current page for this session.
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Gets or sets the sorting order of the associated <see cref="IPaginationSessionBase.SortFieldName"/>.
        /// </summary>
        public new PaginationSortOrder SortOrder { get; set; }
    }

    /// <summary>
    /// Defines the ordering direction of a pagination session.
    /// </summary>
    public enum PaginationSortOrder
    {
        /// <summary>
        /// The data should be ordered with the provided property name in ascending order.
        /// </summary>
        Ascending = Query.Ascending,

        /// <summary>
        /// The data should be ordered with the provided property name in descending order.
        /// </summary>
        Descending = Query.Descending,
    }

/// <summary>
/// Creates a skipping session. The sort order given here is only the initial value, because the
/// session allows it to be changed later.
/// </summary>
public delegate ISkippingPaginationSession SkippingPaginationSessionFactory(string fieldName, int maxItemsPerPage, PaginationSortOrder initialSortOrder);
}
