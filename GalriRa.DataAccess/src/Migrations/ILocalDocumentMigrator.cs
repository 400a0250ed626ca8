using GalriRa.Persistence.InternalDocuments;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Migrations
{
    /// <summary>
    /// Defines the contract for a migrator that is used to migrate
    /// local documents to the newest type.
    /// </summary>
    public interface ILocalDocumentMigrator<TInternalDocument>
        where TInternalDocument : DocumentBase
    {
        /// <summary>
        /// Performs document type migration and document resource migrations as required.
        /// </summary>
        /// <param name="internalDocument">The internal document to migrate.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        Task MigrateAsync(TInternalDocument internalDocument);
    }
}
