using GalriRa.Persistence.Documents;
using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a factory that can be used to create instances of <see cref="IOperation"/>.
    /// </summary>
    /// <param name="entityId">The ID of the entity the operation was performed on.</param>
    /// <param name="actionType">The action that was performed.</param>
    /// <param name="timestamp">The time at which the action was performed.</param>
    public delegate IOperation OperationFactory(Guid entityId, RepositoryAction actionType, DateTime timestamp);

    /// <summary>
    /// Defines a factory that can be used to create instances of <see cref="IOperationLog"/>.
    /// </summary>
    /// <param name="userId">The ID of the user the log belongs to.</param>
    /// <param name="loggedDocumentType">The type of document the log records operations for.</param>
    /// <param name="operations">The operations to populate the log with.</param>
    public delegate IOperationLog OperationLogFactory(Guid userId, DocumentType loggedDocumentType, IEnumerable<IOperation> operations);
}
