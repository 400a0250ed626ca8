namespace GalriRa.DataAccess
{
    /// <summary>
    /// Tells which document a repository inserted, updated or deleted.
    /// </summary>
    public class RepositoryChangedEventArgs<TDocument> : EventArgs
    {
        public RepositoryChangedEventArgs(TDocument document, RepositoryAction action)
        {
            Document = document;
            Action = action;
        }

        public TDocument Document { get; }

        public RepositoryAction Action { get; }
    }
}
