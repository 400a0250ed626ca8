/*
 * Declares a synced cloud user profile document with a display name, email and accepted
 * terms-of-service version, plus a delegate building one from a user ID.
 */
using GalriRa.Persistence;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;
using Qualefen;
using Qualefen.Data;
using System;

namespace GalriRa.DataAccess.Documents
{
    [DocumentType(DocumentType.UserProfile)]
    public interface IUserProfile : ISyncable<IUserProfile>, ICloudDocument
    {
        string DisplayName { get; set; }

        string Email { get; set; }

        int AcceptedTermsOfServiceVersion { get; set; }
    }

    public delegate IUserProfile UserProfileFactory(Guid userId);
}
