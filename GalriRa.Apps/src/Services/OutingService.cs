/*
 * Binds the generic documents service to outings. It hands the outing repository, the lazy
 * delete-operation repository and the lazy managed collection to the base class and adds no
 * behaviour of its own.
 */
namespace GalriRa.Apps.Services
{
    using GalriRa.Apps.Operations;
    using GalriRa.Apps.Operations.Repositories;
    using GalriRa.Apps.Services.Collections;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.InternalDocuments;
    using System;
    using Outing = GalriRa.DataAccess.InternalDocuments.Outing;

    public class OutingService : DocumentsService<IOuting, Outing, IDeleteOutingOperation>, IOutingService
    {
        public OutingService(ILocalRepository<IOuting, Outing> outingRepository, Lazy<IDocumentOperationRepository<IOuting, DeletionState, IDeleteOutingOperation>> deleteOperationRepository, Lazy<IManagedDocumentCollection<IOuting, Outing>> managedDocumentCollection)
            : base(outingRepository, deleteOperationRepository, managedDocumentCollection)
        {
        }
    }
}
