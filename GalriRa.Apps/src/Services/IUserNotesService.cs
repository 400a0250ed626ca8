using GalriRa.Apps.Operations;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;

using System;
using System.Collections.Generic;
using UserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

namespace GalriRa.Apps.Services
{
    /// <summary>
    /// Provides access to user notes related services
    /// </summary>
    public interface IUserNotesService : IDocumentsService<IUserNote, UserNote, IDeleteUserNoteOperation>
    {
        /// <summary>
        /// Returns all user notes associated with <paramref name="documentId"/>
        /// </summary>
        /// <param name="documentId">The document identity of interest</param>
        /// <returns></returns>
        IEnumerable<IUserNote> GetUserNotesFor(Guid documentId);
    }
}
