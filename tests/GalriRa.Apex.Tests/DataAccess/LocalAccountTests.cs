/*
 * Checks that deleting one user's local data removes that user's outings, notes, attachment folder
 * and videos, while another user's outing stays. The test stores an outing, a note and an
 * attachment file for the test user and a second outing for another user. It then calls the
 * account service with a callback that records each video deletion. Repositories return the
 * outings of the user the session currently holds, so the test switches the session to see each
 * user's outings.
 */
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Services;
using GalriRa.DataAccess.Sessions;
using GalriRa.DataAccess.Storage;

namespace GalriRa.Apex.Tests.DataAccess;

/// <summary>LiteDB 5.0.21 builds its shared type mappers unsafely across threads, so these run one at a time.</summary>
[Collection("LiteDB")]
public class LocalAccountTests
{
    [Fact]
    public async Task DeletingLocalDataRemovesOnlyThatUsersDocumentsAttachmentsAndVideos()
    {
        using var data = new DataAccessTestData();
        var outings = data.Resolve<ILocalOutingRepository>();
        var notes = data.Resolve<ILocalUserNoteRepository>();
        var storage = data.Resolve<ILocalStorage>();
        var attachment = data.Resolve<IDocumentAttachmentLocator>();
        var outing = data.NewOuting(DateTime.UtcNow);
        outings.Insert(outing);
        notes.Insert(data.Resolve<UserNoteFactory>()(data.UserId, outing.Id, "wet track"));
        await storage.WriteAsync(attachment.GetAttachmentLocalStorageName(outing.Id, "speed.h"), new byte[] { 1 });
        var otherUser = Guid.NewGuid();
        data.Resolve<IUserIdSession>().Update(otherUser);
        var othersOuting = data.NewOuting(DateTime.UtcNow, otherUser);
        outings.Insert(othersOuting);
        data.Resolve<IUserIdSession>().Update(data.UserId);

        var videosDeleted = new List<Guid>();
        await data.Resolve<ILocalAccountService>().DeleteLocalDataAsync(data.UserId, (id, _) => { videosDeleted.Add(id); return Task.CompletedTask; });

        // The callback was called only for the test user's outing; the other user's outing raised
        // no video deletion.
        Assert.Equal(new[] { outing.Id }, videosDeleted);
        Assert.Empty(outings.GetAll());
        Assert.False(notes.TryGetByDocumentId(outing.Id).exists);
        Assert.False(storage.DirectoryExists(attachment.GetAttachmentDirectory(outing.Id)));
        data.Resolve<IUserIdSession>().Update(otherUser);
        Assert.Equal(othersOuting.Id, Assert.Single(outings.GetAll()).Id);
    }
}
