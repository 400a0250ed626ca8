/*
 * Exercises the local filing-system media manager in a temporary directory created for each test
 * instance. The constructor wires the manager's parts into an Autofac container and passes the
 * root path as a parameter; Dispose removes the container and then the whole directory. Two
 * importable stubs feed album imports, one from a file and one from an in-memory stream.
 * StemResolver groups members for the member cache by the part of each name before the first
 * underscore or dot.
 */
using System.IO;
using System.Threading;
using Autofac;
using GalriRa.Plugins.MediaManager;
using GalriRa.Plugins.MediaManager.FilingSystem;
using Qualefen;

namespace GalriRa.Apex.Tests.PluginsMediaManager;

public sealed class MediaManagerTests : IDisposable
{
    private readonly string m_root = Directory.CreateTempSubdirectory("albums").FullName;
    private readonly IContainer m_container;
    private readonly IMediaManager m_manager;

    public MediaManagerTests()
    {
        // Registered as a host would: the part has no module of its own.
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterType<FilingSystemAlbum>().As<IAlbum>();
        builder.RegisterType<FilingSystemAlbumInfo>().As<IAlbumFilingInfo>();
        builder.RegisterType<PlatformFilingInfo>().As<IPlatformFilingInfo>();
        builder.RegisterType<FileImporter>().As<IFileImporter>();
        builder.RegisterType<StreamImporter>().As<IStreamImporter>();
        builder.RegisterType<FilingSystemAlbumMember>().As<IFilingSystemAlbumMember>();
        // rootPath names the constructor parameter that receives the temporary root the manager
        // works under.
        builder.RegisterType<LocalFilingSystemMediaManager>().As<IMediaManager>().WithParameter("rootPath", m_root);
        m_container = builder.Build();
        m_manager = m_container.Resolve<IMediaManager>();
    }

    public void Dispose()
    {
        // The container is disposed first so its components are released before the files are
        // deleted; true makes the delete recursive.
        m_container.Dispose();
        Directory.Delete(m_root, true);
    }

    private sealed record Importable(string Location, string FileName, bool KeepOriginal = true) : IImportableFile
    {
        /// <summary>
        /// Reads the file's length on every access.
        /// </summary>
        public long FileSize => new FileInfo(Location).Length;
        public Task<Stream> OpenReadAsync(CancellationToken cancellationToken) => Task.FromResult<Stream>(File.OpenRead(Location));
        /// <summary>
        /// Equality is by location, so two stubs over the same path count as the same importable.
        /// </summary>
        public bool Equals(IImportable other) => other?.Location == Location;
    }

    private sealed record StreamImportable(string FileName) : IImportableStream
    {
        public bool KeepOriginal => false;
        /// <summary>
        /// Has no location, so the stream is the only source and equality falls back to reference.
        /// </summary>
        public string Location => null;
        public Task<Stream> OpenReadAsync(CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream(new byte[] { 1, 2, 3 }));
        public bool Equals(IImportable other) => ReferenceEquals(this, other);
    }

    private sealed class StemResolver : IAlbumMemberIdentifierResolver
    {
        public bool Resolve(IAlbumMember member, out string identifier)
        {
            // Takes the text before the first '_' or '.', so both lap.mp4 and lap_0.mp4 give lap.
            identifier = member.Name.Split('_', '.')[0];
            return true;
        }
    }

    private async Task<IAlbum> AlbumWithMembersAsync()
    {
        var album = await m_manager.CreateAlbumAsync("Track day");
        var source = Path.Combine(m_root, "lap.mp4");
        // The source is a one-byte file written directly into the root.
        File.WriteAllBytes(source, new byte[] { 1 });
        await album.ImportAsync(new Importable(source, "lap.mp4"));
        // Has the same name as the file import, so this member is stored as lap_0.mp4.
        await album.ImportAsync(new StreamImportable("lap.mp4"));
        return album;
    }

    [Fact]
    public async Task CreatesGetsAndListsAlbums()
    {
        var album = await m_manager.CreateAlbumAsync("Track day");

        Assert.Equal("Track day", m_manager.GetAlbum(album.Name).Title);
        Assert.Equal(album.Name, Assert.Single(m_manager.GetAlbumsByTitle("Track day")).Name);
        Assert.Empty(m_manager.GetAlbumsByTitle("Other"));
        // A clashing title is rejected with IOException.
        await Assert.ThrowsAsync<IOException>(() => m_manager.CreateAlbumAsync("Track day"));
        // A path outside the root is reported as not found.
        Assert.Throws<FileNotFoundException>(() => m_manager.GetAlbum("/elsewhere/Track day"));
    }

    [Fact]
    public async Task ImportsFileAndStreamUnderFreeNames()
    {
        var album = await AlbumWithMembersAsync();

        // Ordinal sorting keeps the expected order independent of culture.
        Assert.Equal(new[] { "lap.mp4", "lap_0.mp4" }, album.Select(member => member.Name).OrderBy(name => name, StringComparer.Ordinal));
        // The original stays in place because the file importable sets KeepOriginal.
        Assert.True(File.Exists(Path.Combine(m_root, "lap.mp4")));
    }

    [Fact]
    public async Task MemberCacheGroupsAndPersistsMembers()
    {
        var album = await AlbumWithMembersAsync();
        var cacheFile = Path.Combine(m_root, "cache.json");

        // The first cache refreshes from the album and writes cache.json. The second is built over
        // the same file and queried without a refresh, so its keys come from what was persisted.
        Assert.True(await m_manager.CreateAlbumMemberCache(album, new StemResolver(), cacheFile).RefreshAsync());
        var reloaded = m_manager.CreateAlbumMemberCache(album, new StemResolver(), cacheFile);

        Assert.True(reloaded.TryGetMembers("lap", out var members));
        Assert.Equal(2, members.Count);
        Assert.Equal(new[] { "lap" }, reloaded.Keys);
    }

    [Fact]
    public async Task DeletesMember()
    {
        var album = await AlbumWithMembersAsync();
        var member = album.First();

        await m_manager.DeleteAlbumMemberAsync(member);

        Assert.False(member.Exists);
        Assert.Single(album);
        // Deleting the same member a second time throws instead of being ignored.
        await Assert.ThrowsAsync<InvalidOperationException>(() => m_manager.DeleteAlbumMemberAsync(member));
    }
}
