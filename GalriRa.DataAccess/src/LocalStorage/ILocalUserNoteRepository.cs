/*
 * Extends the local user-note repository with lookups of notes by outing, by track or by raw
 * document ID, each returning an exists flag alongside the matching notes.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.Geo.Tracks;
using System;
using System.Collections.Generic;
using UserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

namespace GalriRa.DataAccess.LocalStorage
{
    public interface ILocalUserNoteRepository : ILocalRepository<IUserNote, UserNote>
    {
        (bool exists, IEnumerable<IUserNote> userNotes) TryGet(IOuting outing);

        (bool exists, IEnumerable<IUserNote> userNotes) TryGet(ITrack track);

        (bool exists, IEnumerable<IUserNote> userNotes) TryGetByDocumentId(Guid documentId);
    }
}
