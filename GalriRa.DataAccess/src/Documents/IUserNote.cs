using GalriRa.Persistence;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;
using Qualefen.Data;
using System;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines the contract for a textual note that is associated with another document.
    /// </summary>
    [DocumentType(DocumentType.UserNote)]
    public interface IUserNote : ISyncable<IUserNote>, ICloudDocument
    {
        /// <summary>
        /// Gets the ID of the document that this note is associated with.
        /// </summary>
        Guid AssociatedDocumentId { get; }

        /// <summary>
        /// Gets the textual content of this note.
        /// </summary>
        INotifiableValue<string> Text { get; }
    }

    /// <summary>
    /// Creates a note for the given user that is attached to the document with the given ID. The ID
    /// is stored as the association and can be any document type, such as an outing or a track.
    /// </summary>
    public delegate IUserNote UserNoteFactory(Guid userId, Guid associatedDocumentId, string text);
}
