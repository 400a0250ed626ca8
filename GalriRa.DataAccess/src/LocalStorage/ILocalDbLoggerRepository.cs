using GalriRa.Persistence.Documents;
using Qualefen.Logging;

namespace GalriRa.DataAccess.LocalStorage
{
    /// <summary>
    /// Defines a contract for a repository that can be used to obtain instances of <see cref="ILocalDbLogger"/>.
    /// </summary>
    public interface ILocalDbLoggerRepository
    {
        /// <summary>
        /// Returns an instance of <see cref="ILocalDbLogger"/> for the provided <paramref name="documentType"/>.
        /// </summary>
        /// <param name="documentType">The type of document to return an <see cref="ILocalDbLogger"/>.</param>
        ILocalDbLogger GetFor(DocumentType documentType);
    }
}
