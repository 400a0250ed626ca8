namespace GalriRa.DataAccess.Documents
{
    using System;
    using GalriRa.Persistence.Documents;
    using GalriRa.Persistence.Sync;
    using GalriRa.Tags.Schema;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.Data;
    using Qualefen.Extensions;

    /// <summary>
    /// Represents a user's note.
    /// </summary>
    /// <seealso cref="GalriRa.Persistence.Documents.DocumentBase{IUserNote}" />
    /// <seealso cref="IUserNote" />
    public class UserNote : DocumentBase<IUserNote>, IUserNote
    {
        /// <summary>
        /// The current version.
        /// </summary>
        public const int CurrentVersion = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNote"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="modifiedTime">The modified time.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="isLocal">if set to <c>true</c> [is local].</param>
        /// <param name="isCloud">if set to <c>true</c> [is cloud].</param>
        /// <param name="archived">if set to <c>true</c> [is archived].</param>
        /// <param name="version">The version.</param>
        /// <param name="attachments">The attachments.</param>
        /// <param name="associatedDocumentId">The associated document identifier.</param>
        /// <param name="text">The text.</param>
        /// <param name="notifiableValueFactory">The notifiable value factory.</param>
        internal UserNote(
            Guid id,
            DateTime modifiedTime,
            Guid userId,
            bool isLocal,
            bool isCloud,
            bool archived,
            int version,
            IAttachmentsCollection attachments,
            Guid associatedDocumentId,
            string text,
            INotifiableValueFactory notifiableValueFactory)
            : base(id, modifiedTime, userId, isLocal, isCloud, archived, DocumentType.UserNote, version, CurrentVersion, attachments)
        {
            // The associated document id is not validated here; Guid.Empty is accepted.
            this.AssociatedDocumentId = associatedDocumentId;
            // Like the other internal document constructors, this one does not check the factory,
            // so a null factory throws NullReferenceException here.
            this.Text = notifiableValueFactory.Create(text);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNote"/> class.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="associatedDocumentId">The associated document identifier.</param>
        /// <param name="text">The text.</param>
        /// <param name="notifiableValueFactory">The notifiable value factory.</param>
        /// <param name="attachmentsFactory">The attachments factory.</param>
        /// <exception cref="ArgumentNullException">
        /// notifiableValueFactory
        /// </exception>
        public UserNote(
            Guid userId,
            Guid associatedDocumentId,
            string text,
            INotifiableValueFactory notifiableValueFactory,
            IAttachmentsCollectionFactory attachmentsFactory)
            : base(userId, DocumentType.UserNote, CurrentVersion, CurrentVersion, attachmentsFactory)
        {
            // The factory is checked explicitly because the base call cannot do it. Text itself
            // may be null.
            if (notifiableValueFactory == null)
            {
                throw new ArgumentNullException(nameof(notifiableValueFactory));
            }

            this.AssociatedDocumentId = associatedDocumentId;
            this.Text = notifiableValueFactory.Create(text);
        }

        /// <summary>
        /// Gets the associated document identifier.
        /// </summary>
        /// <value>
        /// The associated document identifier.
        /// </value>
        public Guid AssociatedDocumentId { get; private set; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public INotifiableValue<string> Text { get; }

        /// <summary>
        /// Performs the <see cref="IDocument.Update(IDocument)" /> operation on a given <paramref name="other" /> after the <paramref name="other" /> argument had been validated.
        /// </summary>
        /// <param name="other">The other document, already validated.</param>
        protected override void OnUpdate([ValidatedNotNull] IUserNote other)
        {
            // OnUpdate moves the note to the other note's associated document, and sets the text
            // through the existing notifiable value so listeners are told.
            this.AssociatedDocumentId = other.AssociatedDocumentId;
            this.Text.Value = other.Text.Value;
        }
    }
}
