namespace GalriRa.DataAccess.Documents
{
    using GalriRa.Persistence.Documents;
    using GalriRa.Persistence.Sync;

    /// <summary>
    /// Represents a user profile.
    /// </summary>
    /// <seealso cref="IDocument" />
    public interface IUserProfile : IDocument, ISyncable<IUserProfile>
    {
        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        string Email { get; set; }

        /// <summary>
        /// The accepted Terms of Service version.
        /// </summary>
        int AcceptedTermsOfServiceVersion { get; set; }
    }
}
