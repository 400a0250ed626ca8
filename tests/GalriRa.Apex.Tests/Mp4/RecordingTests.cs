/*
 * These tests start from the container and temp folder that DataAccessTestData provides and add
 * the data access, MP4, media, drawing, YAML and v5 recording modules in a child scope. Most tests
 * write a recording with SampleRecording, read it with the MP4 reader, then parse and import it.
 * They then check the outing's properties, its decoded channel samples, its thumbnail file and its
 * repository entry. The remaining tests cover refusal of a video-only file, importing a telemetry
 * definition, calibration clamping and a v4 recording.
 */
using System.IO;
using Autofac;
using GalriRa.Apex.Tests.DataAccess;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Storage;
using GalriRa.DataAccess.Media;
using GalriRa.DataAccess.Mp4;
using DrawingModule = GalriRa.Drawing.DrawingModule;
using GalriRa.Mp4;
using GalriRa.Mp4.v4;
using GalriRa.Mp4.v5;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Yaml;

namespace GalriRa.Apex.Tests.Mp4;

/// <summary>
/// Recordings through the modules the program registers (data access, MP4 box layer, media,
/// drawing and the v5 recording module), on local storage in a temporary folder.
/// </summary>
public sealed class RecordingTests : IDisposable
{
    /// <summary>
    /// Supplies the container and the Root folder that recordings are written to, and is disposed
    /// after the scope built on it.
    /// </summary>
    private readonly DataAccessTestData m_data = new();
    private readonly ILifetimeScope m_scope;

    public RecordingTests()
    {
        // The registrations exist only in this child scope, so each test gets the v5 modules on
        // top of the data-access container without changing it.
        m_scope = m_data.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<QualefenYamlModule>();
            builder.RegisterModule<DrawingModule>();
            builder.RegisterModule<GalriRaDataAccessMp4Module>();
            builder.RegisterModule<GalriRaDataAccessMediaModule>();
            builder.RegisterModule<GalriRaMp4V5Module>();
        });
    }

    public void Dispose()
    {
        // The scope comes from m_data's container, so it is released before the container that
        // owns it.
        m_scope.Dispose();
        m_data.Dispose();
    }

    [Fact]
    public async Task TheSampleParsesImportsAndIsStored()
    {
        var path = Path.Combine(m_data.Root, "sample.mp4");
        SampleRecording.Write(path);
        var parser = m_scope.Resolve<IGalriRaFileParser>();

        using var mp4File = m_scope.Resolve<IMp4FileReader>().ReadFromFile(path);
        // The id is read before Parse so it can later be compared with the imported outing's id.
        var id = parser.TryExtractOutingId(mp4File);
        var file = parser.Parse(mp4File);
        Assert.Equal(SampleRecording.SupportedSourceTag, file.GalriRaBox.OutingPropertiesBox.ExtractValueOrDefault<string>("com.qualefen.outingproperty.source.tag"));
        var outing = await m_scope.Resolve<IGalriRaRecordingImporter>().ImportAsync(file);

        Assert.Equal(id, outing.Id);
        // Write defaults to 3 laps of 10 s plus half a lap out and half a lap in, so (3 + 1) × 10
        // s = 40 s.
        Assert.Equal(TimeSpan.FromSeconds(40), outing.Duration);
        // Start events fall where the line is crossed at lap offsets 0, 10 and 20 s; the crossing
        // at 30 s ends the last lap and starts none.
        Assert.Equal(3, outing.EventGroups.TryGet("com.qualefen.event.lap.start").Item2.Events.Count);
        Assert.Equal("Velrator", outing.OutingProperties.TryGet<string>("com.qualefen.outingproperty.vehicle.make").Item2.Value);
        var (_, speed) = outing.Channels.TryGet("com.qualefen.channel.speed");
        var reader = m_scope.Resolve<ChannelReaderFactory>()(speed.Tag, outing);
        var samples = (await reader.ReadPeriodicSamplesAsync<ushort>(await reader.ReadPeriodicBlocksAsync(default), default)).ToList();
        // Rate table 1 has 100 ms samples over 40 s, so 40 / 0.1 + 1 = 401, counting both the
        // first and the last instant.
        Assert.Equal(401, samples.Count);
        // The peak speed is 60 m × 2π / 10 s × 1.6 ≈ 60.3 m/s, stored as raw ushort values with a
        // gain of 0.01.
        Assert.InRange(samples.Max() * speed.Gain, 55, 61);
        var thumbnail = m_scope.Resolve<IDocumentAttachmentLocator>().GetAttachmentLocalStorageName(outing.Id, outing.Thumbnails.PngThumbnail.FileName);
        // The attachment name only means something through local storage, which maps it to a real
        // file path.
        Assert.True(File.Exists(m_scope.Resolve<ILocalStorage>().GetFilePath(thumbnail)));
        Assert.True(m_scope.Resolve<ILocalOutingRepository>().TryGetById(outing.Id).Item1);
    }

    [Fact]
    public void AFileWithNoTelemetryTrackIsRefused()
    {
        var path = Path.Combine(m_data.Root, "video.mp4");
        SampleRecording.WriteVideo(path, TimeSpan.FromSeconds(1));
        var parser = m_scope.Resolve<IGalriRaFileParser>();
        using var mp4File = m_scope.Resolve<IMp4FileReader>().ReadFromFile(path);

        Assert.Null(parser.TryExtractOutingId(mp4File));
        // The outing id lookup gives null, but a full parse of a file with no telemetry track
        // fails with an exception.
        Assert.Throws<Mp4ReadException>(() => parser.Parse(mp4File));
    }

    [Fact]
    public void ATelemetryDefinitionYamlImports()
    {
        var importer = m_scope.Resolve<ITelementryFileImporter>();

        var definition = SampleRecording.ImportDefinition(importer, SampleRecording.TelemetryDefinitionYaml);
        // Interval 1000000 in the YAML is in 100 ns ticks, which is 100 ms.
        Assert.Equal(TimeSpan.FromMilliseconds(100), definition.RateTables[1].RateDefinitions[0].Interval);
        // One channel decode for each of the IDs 1 to 13.
        Assert.Equal(13, definition.Channels.Count);
        Assert.Equal("com.qualefen.event.lap.end", definition.EventGroups[2].Tag);
        // A channel decode for a channel no rate table carries is refused.
        Assert.Throws<TelemetryDataDefinitionException>(() => SampleRecording.ImportDefinition(importer, SampleRecording.TelemetryDefinitionYaml.Replace("{ID: 13, Tag", "{ID: 14, Tag")));
    }

    [Fact]
    public void ANegativeGainCalibrationKeepsAnInRangeSample()
    {
        // With a negative gain the raw bounds run from 100 down to -100, and 50 lies between them.
        var calibration = new NumericCalibrationDefinition<short>(NumericDataType.S16, NumericDataType.F64, -0.01, 0, 100, -100);

        Assert.Equal(50, calibration.Constrain(50));
        // A raw value below the lower bound is clamped to -100.
        Assert.Equal(-100, calibration.Constrain(-120));
    }

    [Theory]
    [InlineData(false)]
    // A skipped reading's time delta still carries over to the speed that follows it.
    [InlineData(true)]
    public async Task AV4RecordingParsesAndImports(bool unlistedChannel)
    {
        var path = Path.Combine(m_data.Root, "v4.mp4");
        SampleRecording.WriteV4(path, unlistedChannel: unlistedChannel);
        // Registers GalriRaMp4Module instead of the v5 and YAML modules, so the parser and
        // importer here are the generic recording ones.
        using var scope = m_data.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<DrawingModule>();
            builder.RegisterModule<GalriRaDataAccessMp4Module>();
            builder.RegisterModule<GalriRaDataAccessMediaModule>();
            builder.RegisterModule<GalriRaMp4Module>();
        });

        var (success, file) = await scope.Resolve<IRecordingFileParser>().TryParseAsync(path);
        Assert.True(success);
        // The null-forgiving operator relies on the success check just above it.
        var outing = await scope.Resolve<IRecordingImporter>().ImportAsync(file!);

        Assert.Equal("com.qualefen.outing.source.gm.pdr2", outing!.SourceTag.Value);
        var (_, speed) = outing.Channels.TryGet("com.qualefen.channel.speed");
        var reader = scope.Resolve<ChannelReaderFactory>()(speed.Tag, outing);
        var samples = (await reader.ReadPeriodicSamplesAsync<int>(await reader.ReadPeriodicBlocksAsync(default), default)).ToList();
        // WriteV4 defaults to 3 s at 10 Hz with readings at i = 0 through 30, which gives 31.
        Assert.Equal(31, samples.Count);
        // The last speed is relative-coded (a signed offset from the one before).
        Assert.Equal(SampleRecording.Sample(TimeSpan.FromSeconds(3))[2], samples[^1] * speed.Gain, 2);
        Assert.True(scope.Resolve<ILocalOutingRepository>().TryGetById(outing.Id).Item1);
    }
}
