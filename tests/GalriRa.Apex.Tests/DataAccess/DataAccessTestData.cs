/*
 * Builds a data access container over a temporary directory and supplies outings to store in it.
 * The constructor builds the container from CreateBuilder plus the test assembly, then sets the
 * session user, which NewOuting uses as the default owner. FullOuting fills one outing with one of
 * each stored part, so storage of the whole schema can be exercised. Dispose disposes the
 * container first and then deletes the whole root recursively.
 */
using System.IO;
using System.Threading;
using Autofac;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.DataAccess.Sessions;
using GalriRa.DataAccess.Storage;
using GalriRa.Geo;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;
using GalriRa.Persistence;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Json;

namespace GalriRa.Apex.Tests.DataAccess;

/// <summary>
/// The data access container as the program joins it, with its app data and cache folders in a
/// temporary directory, and the session user set.
/// </summary>
internal sealed class DataAccessTestData : IDisposable
{
    public DataAccessTestData()
    {
        // Each instance gets its own uniquely named temp folder, so two instances do not share
        // storage.
        Root = Directory.CreateTempSubdirectory("galrira-dataaccess-").FullName;
        var builder = CreateBuilder(Root);
        // Registers the test assembly as the container's Assembly service, as GeoTestData.Build
        // also does.
        builder.Register(_ => typeof(DataAccessTestData).Assembly);
        Container = builder.Build();
        // The session is resolved from the built container, so the user can only be set after
        // Build; NewOuting then defaults to this same UserId.
        Container.Resolve<IUserIdSession>().Update(UserId);
    }

    /// <summary>
    /// The modules up to data access, with app data and cache folders under the root.
    /// </summary>
    public static ContainerBuilder CreateBuilder(string root)
    {
        // The data folder is created before anything is resolved, matching the program, whose app
        // data folder always exists; the cache folder is not created here.
        Directory.CreateDirectory(Path.Combine(root, "data"));
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<QualefenJsonModule>();
        builder.RegisterModule<PersistenceModule>();
        builder.RegisterModule<GalriRaGeoModule>();
        builder.RegisterModule<GalriRaDataAccessModule>();
        // Both device folders sit under the root, so deleting the root in Dispose removes
        // everything the container wrote there.
        builder.RegisterInstance(new Folders(Path.Combine(root, "data"), Path.Combine(root, "cache"))).As<IDeviceStorageProvider>();
        // Storage allocation is served by AnyStorage, whose TryAllocate accepts every request.
        builder.RegisterType<AnyStorage>().As<IStorageAllocator>();
        return builder;
    }

    public string Root { get; }

    public IContainer Container { get; }

    public Guid UserId { get; } = Guid.NewGuid();

    public T Resolve<T>() => Container.Resolve<T>();

    /// <summary>
    /// Passes createdTime twice, a five-minute span, a zero span and the UTC zone name to the
    /// outing factory; when userId is null, the owner is UserId.
    /// </summary>
    public IOuting NewOuting(DateTime createdTime, Guid? userId = null)
        => Resolve<OutingFactory>()(userId ?? UserId, createdTime, createdTime, TimeSpan.FromMinutes(5), TimeSpan.Zero, "UTC",
                                    new OutingSourceTag("com.qualefen.outing.source.pdr2_5"), Resolve<IOutingProperties>());

    /// <summary>
    /// An outing holding one of each part the stored schema has: properties of several value
    /// types, a channel, a bit field channel, an event, a video image, an overlay group, points.
    /// </summary>
    public IOuting FullOuting(DateTime createdTime, Guid? trackId = null, double? fastestLapSeconds = null)
    {
        var outing = NewOuting(createdTime);
        var properties = Resolve<IOutingPropertyFactory>();
        outing.Name.Value = "Practice";
        outing.Flags.Value = GalriRa.DataAccess.Documents.OutingFlags.Highlight;
        outing.IsFavourite.Value = true;
        outing.TrackId = trackId;
        outing.OutingProperties.TryAdd(properties.CreateWithDefaultParser("com.qualefen.outingproperty.outing.id", outing.Id, DataType.String, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.guid"), QuantityTags.None));
        outing.OutingProperties.TryAdd(properties.CreateWithDefaultParser("com.qualefen.outingproperty.timestamp", new DateTimeOffset(createdTime), DataType.String, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.datetime"), QuantityTags.None));
        // The fastest lap time property is added only when a value is given, so outings can be
        // stored both with and without it.
        if (fastestLapSeconds is double seconds)
            outing.OutingProperties.TryAdd(properties.CreateWithDefaultParser("com.qualefen.outingproperty.stat.fastestlaptime", seconds, DataType.Double, new OutingPropertyTypeTag("com.qualefen.outingpropertytype.sivalue"), QuantityTags.Time));
        outing.Channels.TryAdd(Resolve<ChannelFactory>()("com.qualefen.channel.speed", DataType.SignedShort, DataType.Double, 0.1, 0, ChannelType.Raw, UnitTags.Mps, TimeSpan.FromMilliseconds(100), InterpolationMode.Linear));
        var entry = Resolve<IBitFieldEntryFactory>();
        // Builds a bit field channel with a single gear field; the neutral entry at 0 is passed
        // separately from the first and second entries at 1 and 2.
        outing.BitFieldChannels.TryAdd(Resolve<BitFieldChannelFactory>()("com.qualefen.channel.status", DataType.UnsignedByte,
            new[] { Resolve<GalriRa.DataAccess.Documents.BitFieldFactory>()("com.qualefen.bitfield.gear", entry.Create("neutral", (byte)0), new GalriRa.DataAccess.Documents.IBitFieldEntry[] { entry.Create("first", (byte)1), entry.Create("second", (byte)2) }) }));
        var source = Resolve<EventSourceFactory>()("com.qualefen.eventsource.beacon", 1, EventSourceType.Algorithm);
        outing.EventGroups.TryAdd(Resolve<EventGroupFactory>()("com.qualefen.event.lap.start", 0, "Lap starts",
            new[] { Resolve<EventRecordFactory>()(source, EventSeverity.Information, TimeSpan.FromSeconds(12), 1, "Start of lap 1", new byte[] { 1, 2 }) }));
        outing.VideoImages.TryAdd(Resolve<VideoImageFactory>()(outing.Id + "_image.png", TimeSpan.FromSeconds(3)));
        outing.ActiveOverlayGroups.Add(Resolve<ActiveOverlayGroupFactory>()(Resolve<TimeRangeFactory>()(TimeSpan.Zero, TimeSpan.FromSeconds(30)), new OverlayGroupTag("com.qualefen.overlaygroup.race")));
        outing.MinimumPoint = Resolve<GpsPointSiFactory>()(0.89, 0.0001);
        return outing;
    }

    /// <summary>
    /// The root is deleted recursively only after the container, and everything it resolved, has
    /// been disposed.
    /// </summary>
    public void Dispose()
    {
        Container.Dispose();
        Directory.Delete(Root, true);
    }

    /// <summary>
    /// Supplies the app data and cache paths that the device storage provider interface exposes, as
    /// a positional record.
    /// </summary>
    private sealed record Folders(string AppDataDirectory, string CacheDirectory) : IDeviceStorageProvider;

    /// <summary>The program's allocator (GalriRa.Apex.Core) grants every request.</summary>
    private sealed class AnyStorage : IStorageAllocator
    {
        /// <summary>
        /// Both reservation methods throw NotSupportedException; TryAllocate is the only usable
        /// member, and it accepts every size and tier.
        /// </summary>
        public Autofac.Features.OwnedInstances.Owned<IStorageSpaceReservation> Reserve(long bytes, StorageTier tier, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task<Autofac.Features.OwnedInstances.Owned<IStorageSpaceReservation>> ReserveAsync(long bytes, StorageTier tier, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public bool TryAllocate(long bytes, StorageTier tier) => true;
    }
}
