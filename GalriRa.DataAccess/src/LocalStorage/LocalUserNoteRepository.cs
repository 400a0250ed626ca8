/*
 * Finds the current user's notes attached to another document, such as an outing or a track, in a
 * LiteDB collection. The IOuting and ITrack overloads pass that document's Id to
 * TryGetByDocumentId. It matches notes on both AssociatedDocumentId and the session's UserId, so
 * notes another user attached to the same document are left out, and translates each match into an
 * IUserNote.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Repositories;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.InternalDocuments.Translators;
using GalriRa.DataAccess.LocalStorage.Indexing;
using GalriRa.DataAccess.Sessions;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence;

using Qualefen.Extensions;

using LiteDB;
using UserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

namespace GalriRa.DataAccess.LocalStorage
{
    public class LocalUserNoteRepository
        : LiteDBRepository<IUserNote, UserNote>, ILocalUserNoteRepository
    {
        public LocalUserNoteRepository(ILiteDBContext dbContext, IUserIdSession userIdSession,
                                       ILocalDbLoggerRepository localDbLoggerRepository,
                                       IUserNoteTranslator userNoteTranslator,
                                       IDocumentTypeRepository documentTypeRepository,
                                       IIndexer<UserNote> indexer)
            : base(dbContext, userIdSession, localDbLoggerRepository, userNoteTranslator,
                   documentTypeRepository, indexer)
        {
        }

        public (bool exists, IEnumerable<IUserNote> userNotes) TryGet(IOuting outing)
        {
            outing.ThrowIfNull(nameof(outing));

            return TryGetByDocumentId(outing.Id);
        }
        public (bool exists, IEnumerable<IUserNote> userNotes) TryGet(ITrack track)
        {
            track.ThrowIfNull(nameof(track));

            return TryGetByDocumentId(track.Id);
        }

        public (bool exists, IEnumerable<IUserNote> userNotes) TryGetByDocumentId(Guid documentId)
        {
            IEnumerable<IUserNote> userNotes = null;

            // ToArray runs the query once and keeps the translated notes, so enumerating the
            // result does not query the collection again.
            userNotes = Collection.Find(Query.And(Query.EQ(nameof(UserNote.AssociatedDocumentId), ConvertFrom(documentId)),
                                                  Query.EQ(nameof(UserNote.UserId), ConvertFrom(UserId))))
                                  .Select(internalOuting => DocumentTranslator.TranslateFrom(internalOuting))
                                  .ToArray();

            // exists is false when nothing matched, and in that case userNotes is an empty array
            // rather than null.
            return (userNotes.Any(), userNotes);
        }
    }
}
