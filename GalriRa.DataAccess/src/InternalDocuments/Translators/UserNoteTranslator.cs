/*
 * Maps stored user notes to and from IUserNote documents through the base translator set up for
 * DocumentType.UserNote. On read, the id, user id and associated document id are parsed from
 * strings as Guids and combined with the text and a notifiable value factory. On write, only the
 * associated document id and the text value are copied onto a new record.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Data;
using InternalUserNote = GalriRa.DataAccess.InternalDocuments.UserNote;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
	/// <summary>
	/// Provides bi-directional translation between instances of
	/// <see cref="InternalUserNote" /> and <see cref="IUserNote" />.
	/// </summary>
	/// <seealso cref="DocumentBaseTranslator&lt;GalriRa.DataAccess.InternalDocuments.UserNote, GalriRa.DataAccess.Documents.IUserNote&gt;" />
	/// <seealso cref="IDocumentTranslator&lt;GalriRa.DataAccess.InternalDocuments.UserNote, GalriRa.DataAccess.Documents.IUserNote&gt;" />
	public class UserNoteTranslator : DocumentBaseTranslator<InternalUserNote, IUserNote>, IUserNoteTranslator
	{
		/// <summary>
		/// Passed to each Documents.UserNote created on read; the write path does not use it.
		/// </summary>
		private INotifiableValueFactory m_notifiableValueFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserNoteTranslator" /> class.
		/// </summary>
		/// <param name="attachmentTranslator">The attachment translator.</param>
		/// <param name="attachmentsCollectionFactory">The attachments collection factory.</param>
		/// <param name="notifiableValueFactory">The notifiable value factory.</param>
		public UserNoteTranslator(IAttachmentTranslator attachmentTranslator, IAttachmentsCollectionFactory attachmentsCollectionFactory, INotifiableValueFactory notifiableValueFactory)
			: base(DocumentType.UserNote, attachmentTranslator, attachmentsCollectionFactory)
		{
			m_notifiableValueFactory = notifiableValueFactory ?? throw new ArgumentNullException(nameof(notifiableValueFactory));
		}

		/// <inheritdoc />
		protected override IUserNote TranslateFromInternalDocument(InternalUserNote internalDocument, IAttachmentsCollection attachments)
		{
			// Both arguments are required. A null attachments collection is rejected here, which
			// OutingTranslator does not do.
			if (internalDocument == null)
				throw new ArgumentNullException(nameof(internalDocument));

			if (attachments == null)
				throw new ArgumentNullException(nameof(attachments));

			// Each of the three id strings must be a valid GUID, or Guid.Parse throws a
			// FormatException. Unlike the outing and profile paths, no stored DocumentType value
			// is passed through.
			return new Documents.UserNote(
				Guid.Parse(internalDocument.Id),
				ConvertFromUnixEpochTimestamp(internalDocument.ModifiedTime),
				Guid.Parse(internalDocument.UserId),
				internalDocument.IsLocal,
				internalDocument.IsCloud,
				internalDocument.Deleted,
				internalDocument.Version,
				attachments,
				Guid.Parse(internalDocument.AssociatedDocumentId),
				internalDocument.Text,
				m_notifiableValueFactory);
		}

		/// <inheritdoc />
		protected override InternalUserNote TranslateToInternalDocument(IUserNote document)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			// Only two fields are set here. Text.Value is dereferenced without a check, so the
			// document's Text wrapper must not be null.
			return new InternalUserNote
			{
				AssociatedDocumentId = ConvertToString(document.AssociatedDocumentId),
				Text = document.Text.Value,
			};
		}
	}
}
