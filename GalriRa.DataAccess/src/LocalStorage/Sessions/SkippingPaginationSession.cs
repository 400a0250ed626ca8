namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    /// <summary>
    /// Pages by skipping whole pages: page n (from 1) starts after (n - 1) * MaxItemsPerPage
    /// documents in sort order.
    /// </summary>
    public class SkippingPaginationSession : PaginationSessionBase, ISkippingPaginationSession
    {
        public SkippingPaginationSession(string fieldName, int maxItemsPerPage, PaginationSortOrder initialSortOrder)
            : base(fieldName, maxItemsPerPage, initialSortOrder)
        {
            CurrentPage = 1;
        }

        public int CurrentPage { get; set; }

        public override void Reset() => CurrentPage = 1;
    }
}
