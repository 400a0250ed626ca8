/*
 * Covers the ways outing documents enter or change in local storage. An outing is translated to
 * its stored form and serialized to JSON, then fed back through the outing deserializer under a
 * new id, track and type. Old documents written straight into the LiteDB collection are brought to
 * the current version by the resolved migration service, and the generic step runner is driven
 * with recording migrators to show which version each step sees. The last test inserts a
 * BsonDocument with no version at all and checks that the version and unit-storage migration fills
 * both in.
 */
using System.IO;
using System.Text;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Serialization;
using GalriRa.DataAccess.InternalDocuments.Translators;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Migrations;
using GalriRa.DataAccess.Sync.Migration;
using GalriRa.Persistence.Documents;
using Qualefen.Data;
using Stored = GalriRa.DataAccess.InternalDocuments;
using Qualefen.Json;

namespace GalriRa.Apex.Tests.DataAccess;

/// <summary>LiteDB 5.0.21 builds its shared type mappers unsafely across threads, so these run one at a time.</summary>
[Collection("LiteDB")]
public class OutingImportAndMigrationTests
{
    [Fact]
    public async Task ExportedOutingIsImportedUnderTheGivenIdTrackAndType()
    {
        using var data = new DataAccessTestData();
        var exported = data.FullOuting(new DateTime(2024, 5, 1, 9, 0, 0, DateTimeKind.Utc));
        // The attachment is named with the exported id; after import its name carries the new id
        // instead.
        exported.Attachments.TryAdd($"{exported.Id}_speed.h");
        // Translate to the stored form, then serialize, to get JSON for the deserializer to read.
        var json = data.Resolve<IJsonSerializer>().Serialize(data.Resolve<IOutingTranslator>().TranslateTo(exported));
        var (outingId, trackId) = (Guid.NewGuid(), Guid.NewGuid());

        using var stream = new MemoryStream(Encoding.UTF8.GetBytes(json));
        // Imports under a fresh outing id and track with a circuit type tag; the returned bool
        // reports whether the insert happened.
        Assert.True(await data.Resolve<IOutingDeserializer>().DeserializeAndInsertAsync(stream, outingId, trackId, "com.qualefen.outingtype.circuit"));

        var (found, imported) = data.Resolve<ILocalOutingRepository>().TryGetById(outingId);
        Assert.True(found);
        Assert.Equal((true, trackId, new OutingTypeTag("com.qualefen.outingtype.circuit"), "Practice"), (imported.IsLocal, imported.TrackId, imported.TypeTag, imported.Name.Value));
        Assert.Equal($"{outingId}_speed.h", Assert.Single(imported.Attachments).Name);
        // The original start time survives as the timestamp property, while CreatedTime is set at
        // import, so it only has to fall within a minute of now.
        Assert.Equal(new DateTimeOffset(exported.CreatedTime), imported.OutingProperties.TryGet<DateTimeOffset>("com.qualefen.outingproperty.timestamp").outingProperty.Value);
        Assert.InRange(imported.CreatedTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
        // A JSON literal null yields no document, and the call returns false instead of inserting.
        Assert.False(await data.Resolve<IOutingDeserializer>().DeserializeAndInsertAsync(new MemoryStream(Encoding.UTF8.GetBytes("null"))));
    }

    [Fact]
    public async Task OldOutingDocumentIsMigratedToTheCurrentVersion()
    {
        using var data = new DataAccessTestData();
        var id = Guid.NewGuid();
        var modified = new DateTime(2019, 6, 1, 12, 0, 0, DateTimeKind.Utc);
        // a version 5 outing: modified time in ticks, plain attachment names, no name, local time only as properties
        data.Resolve<ILiteDBContext>().Instance.GetCollection<Stored.Outing>().Insert(new Stored.Outing
        {
            Id = id.ToString(), UserId = data.UserId.ToString(), DocumentType = (int)DocumentType.Outing, Version = 5,
            ModifiedTime = modified.Ticks, CreatedTime = modified.Ticks, SourceTag = "com.qualefen.outing.source.pdr1",
            Attachments = new() { $"{id}_speed.h" },
            OutingProperties = new()
            {
                new() { Tag = "com.qualefen.outingproperty.localtime", Value = "07-30-00", DataType = DataType.String, QuantityTag = "com.qualefen.unit.none" },
                new() { Tag = "com.qualefen.outingproperty.localdate", Value = "2019-06-01", DataType = DataType.String, QuantityTag = "com.qualefen.unit.none" },
            },
        });

        // The container supplies a factory from target version to migration service; here it
        // targets Outing.CurrentVersion.
        var migration = data.Resolve<Func<int, LocalDocumentMigrationService<Stored.Outing>>>()(Outing.CurrentVersion);
        Assert.True(await migration.MigrateAsync());

        var (found, outing) = data.Resolve<ILocalOutingRepository>().TryGetById(id);
        Assert.True(found);
        // After migration the outing is at the current version, carries a name, has a
        // LocalCreatedTime of 2019-06-01 07:30 built from the localdate and localtime strings, and
        // keeps the original modified instant.
        Assert.Equal((Outing.CurrentVersion, "Morning Drive", new DateTime(2019, 6, 1, 7, 30, 0), modified), (outing.Version, outing.Name.Value, outing.LocalCreatedTime, outing.ModifiedTime));
        // Plain attachment names become attachment entries with version 1.
        Assert.Equal((1, $"{id}_speed.h"), (Assert.Single(outing.Attachments).Version, outing.Attachments.Single().Name));
        // The source localtime property is kept alongside the new fields.
        Assert.Equal("07-30-00", outing.OutingProperties.TryGet<string>("com.qualefen.outingproperty.localtime").outingProperty.Value);
    }

    [Fact]
    public async Task EachDocumentMigratorSeesTheVersionTheStepBeforeLeftAndEveryDocumentEndsAtTheLatest()
    {
        // Each recorder appends the id and version it sees, so the list shows both the order of
        // the steps and the version each one received.
        var seen = new List<(string, int)>();
        var migration = new LocalDocumentMigration<Stored.Outing>();
        // Steps are registered for versions 6 and 10 only.
        migration.Register(new List<(int, Func<ILocalDocumentMigrator<Stored.Outing>>)>
        {
            (6, () => new VersionRecorder(seen)),
            (10, () => new VersionRecorder(seen)),
        });
        // One document below every step and one above both.
        var old = new Stored.Outing { Id = "old", Version = 5 };
        var recent = new Stored.Outing { Id = "recent", Version = 14 };

        await migration.MigrateAsync(new[] { old, recent }, Outing.CurrentVersion);

        // Only old reaches the steps: the step for 6 sees it at 5 and the step for 10 sees it at
        // 6, so the runner sets the version after each step; recent at 14 runs neither, yet both
        // end at CurrentVersion.
        Assert.Equal(new[] { ("old", 5), ("old", 6) }, seen);
        Assert.Equal((Outing.CurrentVersion, Outing.CurrentVersion), (old.Version, recent.Version));
    }

    /// <summary>
    /// Migrator that records the document's id and version and changes nothing, so any version
    /// change comes from the runner.
    /// </summary>
    private sealed class VersionRecorder(List<(string, int)> seen) : ILocalDocumentMigrator<Stored.Outing>
    {
        public Task MigrateAsync(Stored.Outing internalDocument)
        {
            seen.Add((internalDocument.Id, internalDocument.Version));
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task UnversionedOutingGetsAVersionAndItsChannelUnitsAStorageValue()
    {
        using var data = new DataAccessTestData();
        var id = Guid.NewGuid().ToString();
        // Channel in the untyped shape, with unit and quantity as names and the interval as a
        // long.
        var channel = new LiteDB.BsonDocument { ["Tag"] = "speed", ["Unit"] = "Kph", ["Quantity"] = "Velocity", ["Interval"] = 1_000_000L };
        // Written as a raw BsonDocument into the Outing collection, so no Version field exists.
        data.Resolve<ILiteDBContext>().Instance.GetCollection<LiteDB.BsonDocument>("Outing").Insert(new LiteDB.BsonDocument
        {
            ["_id"] = id, ["UserId"] = data.UserId.ToString(), ["CreatedTime"] = 42L, ["Channels"] = new LiteDB.BsonArray { channel },
        });

        Assert.True(await data.Resolve<AddVersionAndUnitStorageValueMigration>().MigrateAsync());

        var migrated = data.Resolve<ILiteDBContext>().Instance.GetCollection<Stored.Outing>().FindById(id);
        // The missing version becomes 5 and CreatedTime passes through unchanged.
        Assert.Equal((5, 42L), (migrated.Version, migrated.CreatedTime));
        // The quantity name is read into the enum and the channel gets a UnitStorageValue of 3.
        Assert.Equal((Quantity.Velocity, 3), (Assert.Single(migrated.Channels).Quantity, migrated.Channels[0].UnitStorageValue));
    }
}
