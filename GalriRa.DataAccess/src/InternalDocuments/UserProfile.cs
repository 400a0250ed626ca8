/*
 * Stored user profile with a display name, an email and the accepted terms-of-service version as
 * an integer.
 */
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.InternalDocuments;

public class UserProfile : DocumentBase
{
    public string DisplayName { get; set; }

    public string Email { get; set; }

    public int AcceptedTermsOfServiceVersion { get; set; }
}
