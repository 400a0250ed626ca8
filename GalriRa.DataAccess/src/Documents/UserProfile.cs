namespace GalriRa.DataAccess.Documents
{
    using System;
    using GalriRa.Persistence.Documents;
    using GalriRa.Persistence.Sync;
    using GalriRa.Tags.Schema;
    using Qualefen.Attributes;

    /// <summary>
    /// Represents a user profile.
    /// </summary>
    /// <seealso cref="GalriRa.Persistence.Documents.DocumentBase{IUserProfile}" />
    /// <seealso cref="IUserProfile" />
    public class UserProfile : DocumentBase<IUserProfile>, IUserProfile
    {
        /// <summary>
        /// The current version.
        /// </summary>
        public const int CurrentVersion = 3;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfile"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="modifiedTime">The modified time.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="isLocal">if set to <c>true</c> [is local].</param>
        /// <param name="isCloud">if set to <c>true</c> [is cloud].</param>
        /// <param name="deleted">if set to <c>true</c> [deleted].</param>
        /// <param name="documentType">The type of <see cref="IDocument" />.</param>
        /// <param name="version">The <see cref="IDocument" /> version.</param>
        /// <param name="attachments">The attachments.</param>
        internal UserProfile(
            Guid id,
            DateTime modifiedTime,
            Guid userId,
            bool isLocal,
            bool isCloud,
            bool deleted,
            DocumentType documentType,
            int version,
            IAttachmentsCollection attachments)
            : base(id, modifiedTime, userId, isLocal, isCloud, deleted, documentType, version, CurrentVersion, attachments)
        {
        }

        /// <summary>
        /// Initializes a new profile of the given user (see <see cref="UserProfileFactory"/>).
        /// </summary>
        public UserProfile(Guid userId, IAttachmentsCollectionFactory attachmentsFactory)
            : base(userId, DocumentType.UserProfile, CurrentVersion, CurrentVersion, attachmentsFactory)
        {
        }

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email { get; set; }

        /// <summary>
        /// The accepted Terms of Service version.
        /// </summary>
        public int AcceptedTermsOfServiceVersion { get; set; }

        /// <summary>
        /// Performs the <see cref="IDocument.Update(IDocument)" /> operation on a given <paramref name="other" /> after the <paramref name="other" /> argument had been validated.
        /// </summary>
        /// <param name="other">The other document, already validated.</param>
        /// <exception cref="NotSupportedException"></exception>
        protected override void OnUpdate([ValidatedNotNull] IUserProfile other) => throw new NotSupportedException();
    }
}
