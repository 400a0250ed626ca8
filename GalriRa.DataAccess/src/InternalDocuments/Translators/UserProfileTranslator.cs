/*
 * Maps stored user profiles to and from IUserProfile documents through the base translator set up
 * for DocumentType.UserProfile. Reading parses the string ids into Guids, builds the document from
 * the shared record fields, and then copies the display name, email and accepted terms version.
 * Writing copies only those three profile values onto a new record.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
	/// <summary>
	/// Provides bi-directional translation between instances of
	/// <see cref="UserProfile" /> and <see cref="IUserProfile" />.
	/// </summary>
	/// <seealso cref="DocumentBaseTranslator&lt;GalriRa.DataAccess.InternalDocuments.UserProfile, GalriRa.DataAccess.Documents.IUserProfile&gt;" />
	/// <seealso cref="IDocumentTranslator&lt;GalriRa.DataAccess.InternalDocuments.UserProfile, GalriRa.DataAccess.Documents.IUserProfile&gt;" />
	public class UserProfileTranslator : DocumentBaseTranslator<UserProfile, IUserProfile>, IUserProfileTranslator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserProfileTranslator" /> class.
		/// </summary>
		/// <param name="attachmentTranslator">The attachment translator.</param>
		/// <param name="attachmentsCollectionFactory">The attachments collection factory.</param>
		public UserProfileTranslator(IAttachmentTranslator attachmentTranslator, IAttachmentsCollectionFactory attachmentsCollectionFactory)
			: base(DocumentType.UserProfile, attachmentTranslator, attachmentsCollectionFactory)
		{
		}

		/// <inheritdoc />
		protected override IUserProfile TranslateFromInternalDocument(UserProfile internalDocument, IAttachmentsCollection attachments)
		{
			// Null input is rejected before any field is read.
			if (internalDocument == null)
				throw new ArgumentNullException(nameof(internalDocument));

			// Attachments are required as well; they are passed straight into the new document's
			// constructor.
			if (attachments == null)
				throw new ArgumentNullException(nameof(attachments));

			// Id and UserId must be valid GUID strings, and the stored DocumentType integer is
			// cast to the enum. The three profile fields are assigned through the object
			// initializer after construction, not through the constructor.
			return new Documents.UserProfile(
				Guid.Parse(internalDocument.Id),
				ConvertFromUnixEpochTimestamp(internalDocument.ModifiedTime),
				Guid.Parse(internalDocument.UserId),
				internalDocument.IsLocal,
				internalDocument.IsCloud,
				internalDocument.Deleted,
				(DocumentType)internalDocument.DocumentType,
				internalDocument.Version,
				attachments)
			{
				DisplayName = internalDocument.DisplayName,
				Email = internalDocument.Email,
				AcceptedTermsOfServiceVersion = internalDocument.AcceptedTermsOfServiceVersion,
			};
		}

		/// <inheritdoc />
		protected override UserProfile TranslateToInternalDocument(IUserProfile document)
		{
			// Null input is rejected before anything is copied.
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			// Only the three profile values are copied. The shared identity and timestamp fields
			// are not set in this initializer.
			return new UserProfile
			{
				DisplayName = document.DisplayName,
				Email = document.Email,
				AcceptedTermsOfServiceVersion = document.AcceptedTermsOfServiceVersion,
			};
		}
	}
}
