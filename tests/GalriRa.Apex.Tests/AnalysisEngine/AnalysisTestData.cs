using System.IO;
using System.Threading;
using Autofac;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Sessions;
using GalriRa.Apex.Tests.Mp4;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.DataAccess.Media;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Sessions;
using GalriRa.DataAccess.Storage;
using GalriRa.Geo;
using GalriRa.Geo.Geodetics;
using GalriRa.Mp4;
using GalriRa.Mp4.v5;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.IO;
using Qualefen.Logging;
using Qualefen.Yaml;
using Math = System.Math;

namespace GalriRa.Apex.Tests.AnalysisEngine;

/// <summary>
/// The analysis engine container as the program joins it (with the lower modules, storage in a
/// temporary directory), the imported sample recording, and circuit outings built in code: a 1 km
/// loop driven from a standing start a quarter lap before the start/finish line, laps of given
/// times, and a stop a quarter lap after the line, sampled at 10 Hz, with GPS, speed and lap events.
/// </summary>
internal sealed class AnalysisTestData : IDisposable
{
    public const double Circumference = 1000;
    private const double EarthRadius = 6371000;
    private static readonly TimeSpan s_interval = TimeSpan.FromMilliseconds(100);
    private static readonly (double Latitude, double Longitude) s_centre = (52.0, -1.0);

    public AnalysisTestData()
    {
        Root = Directory.CreateTempSubdirectory("galrira-analysis-").FullName;
        var builder = DataAccess.DataAccessTestData.CreateBuilder(Root);
        builder.RegisterModule<AnalysisEngineModule>();
        Container = builder.Build();
        Container.Resolve<IUserIdSession>().Update(Guid.NewGuid());
    }

    private ILifetimeScope? m_recordingScope;

    public string Root { get; }

    public IContainer Container { get; }

    public T Resolve<T>() => Container.Resolve<T>();

    public IAnalysisDataProvider Analysis => Resolve<IAnalysisEngineSession>().AnalysisDataProvider;

    /// <summary>
    /// Loads an outing as the datum (or a comparison) span and waits for its distance domain, which
    /// the span loads in the background.
    /// </summary>
    public async Task<IOutingDataSpan> LoadSpanAsync(bool datum, params double[] lapSeconds)
    {
        var outing = await CircuitOutingAsync(lapSeconds);
        var span = datum ? await Analysis.LoadDatumSpanAsync(outing) : await Analysis.LoadComparisonSpanAsync(outing);
        if (span.ChannelDataDomain.Value is { } domain)
            await domain.EnsureLoadedAsync(default);
        return span;
    }

    /// <summary>
    /// Writes the sample recording (see the GalriRa.Mp4 tests) and imports it as the program does, with
    /// the recording modules in a child scope that lives as long as this container.
    /// </summary>
    public async Task<IOuting> ImportSampleRecordingAsync()
    {
        var path = Path.Combine(Root, "sample.mp4");
        SampleRecording.Write(path);
        m_recordingScope ??= Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterModule<QualefenYamlModule>();
            builder.RegisterModule<GalriRa.Drawing.DrawingModule>();
            builder.RegisterModule<GalriRaDataAccessMp4Module>();
            builder.RegisterModule<GalriRaDataAccessMediaModule>();
            builder.RegisterModule<GalriRaMp4V5Module>();
            builder.Register(_ => typeof(AnalysisTestData).Assembly);
        });
        using var file = m_recordingScope.Resolve<IMp4FileReader>().ReadFromFile(path);
        return await m_recordingScope.Resolve<IGalriRaRecordingImporter>().ImportAsync(m_recordingScope.Resolve<IGalriRaFileParser>().Parse(file));
    }

    /// <summary>Lap times in seconds; the out-lap and the in-lap take 10 s each.</summary>
    public async Task<IOuting> CircuitOutingAsync(params double[] lapSeconds)
    {
        // segments of (duration, start speed, end speed): a standing start over a quarter lap,
        // the laps at constant speed, and a stop over a quarter lap
        var lastSpeed = Circumference / lapSeconds[^1];
        var segments = new[] { (10.0, 0.0, 50.0) }.Concat(lapSeconds.Select(s => (s, Circumference / s, Circumference / s)))
            .Append((Circumference / 2 / lastSpeed, lastSpeed, 0.0)).ToList();
        var duration = TimeSpan.FromSeconds(segments.Sum(s => s.Item1));
        var start = DateTime.UtcNow;
        var outing = Resolve<GalriRa.DataAccess.Documents.OutingFactory>()(Guid.NewGuid(), start, start, duration, TimeSpan.Zero, "UTC",
            new OutingSourceTag("com.qualefen.outing.source.pdr2_5"), Resolve<IOutingProperties>());
        outing.UpdateTypeTag(OutingTypeTags.Circuit);
        var point = Resolve<GpsPointSiFactory>();
        outing.CenterPoint = point(ToRadians(s_centre.Latitude), ToRadians(s_centre.Longitude));
        outing.MinimumPoint = point(ToRadians(s_centre.Latitude - Degrees(Circumference, 0)), ToRadians(s_centre.Longitude - Degrees(0, Circumference)));
        outing.MaximumPoint = point(ToRadians(s_centre.Latitude + Degrees(Circumference, 0)), ToRadians(s_centre.Longitude + Degrees(0, Circumference)));

        // distance travelled (from the start/finish line) and speed at each sample
        var samples = new List<(double Distance, double Speed)>();
        for (var time = TimeSpan.Zero; time <= duration; time += s_interval)
        {
            double segmentStart = 0, distance = -Circumference / 4, speed = 0;
            foreach (var (seconds, v0, v1) in segments)
            {
                var within = Math.Min(time.TotalSeconds - segmentStart, seconds);
                speed = v0 + (v1 - v0) * within / seconds;
                distance += (v0 + speed) / 2 * within;
                segmentStart += seconds;
                if (time.TotalSeconds <= segmentStart)
                    break;
            }

            samples.Add((distance, speed));
        }

        var angles = samples.Select(s => 2 * Math.PI * s.Distance / Circumference).ToList();
        var radius = Circumference / (2 * Math.PI);
        await WriteChannelAsync(outing, ChannelTags.Speed.Value, UnitTags.Mps, samples.Select(s => s.Speed));
        await WriteChannelAsync(outing, ChannelTags.GpsLatitude.Value, UnitTags.Degree, angles.Select(a => s_centre.Latitude + Degrees(radius * Math.Sin(a), 0)));
        await WriteChannelAsync(outing, ChannelTags.GpsLongitude.Value, UnitTags.Degree, angles.Select(a => s_centre.Longitude + Degrees(0, -radius * Math.Cos(a))));
        await WriteChannelAsync(outing, ChannelTags.GpsAltitude.Value, UnitTags.Metre, angles.Select(_ => 100.0));
        await WriteChannelAsync(outing, ChannelTags.GpsHeading.Value, UnitTags.Degree, angles.Select(a => (360 - a * 180 / Math.PI % 360) % 360));
        await WriteChannelAsync(outing, ChannelTags.GpsFixQuality.Value, UnitTags.None, angles.Select(_ => 2.0));

        // a lap starts and ends at each crossing of the start/finish line
        var crossings = segments.Take(lapSeconds.Length + 1).Select((_, i) => TimeSpan.FromSeconds(segments.Take(i + 1).Sum(s => s.Item1))).ToList();
        var source = Resolve<EventSourceFactory>()("com.qualefen.eventsource.beacon", 1, EventSourceType.Algorithm);
        var record = Resolve<EventRecordFactory>();
        outing.EventGroups.TryAdd(Resolve<EventGroupFactory>()("com.qualefen.event.lap.start", 0, "Lap start", crossings.Select(t => record(source, EventSeverity.Information, t, 1))));
        outing.EventGroups.TryAdd(Resolve<EventGroupFactory>()("com.qualefen.event.lap.end", 1, "Lap end", crossings.Skip(1).Select(t => record(source, EventSeverity.Information, t, 1))));
        return outing;
    }

    public void Dispose()
    {
        m_recordingScope?.Dispose();
        Container.Dispose();
        Directory.Delete(Root, true);
    }

    private static double ToRadians(double degrees) => degrees * Math.PI / 180;

    /// <summary>Degrees of latitude and longitude for metres north and east of the centre.</summary>
    private static double Degrees(double north, double east)
        => (north + east / Math.Cos(ToRadians(s_centre.Latitude))) / EarthRadius * 180 / Math.PI;

    private Task WriteChannelAsync(IOuting outing, string tag, UnitTag unit, IEnumerable<double> values)
        => WriteChannelAsync(outing, tag, unit, values.Select((v, i) => (s_interval * i, v)));

    /// <summary>Writes a 10 Hz channel; a sample that does not follow the one before by 0.1 s starts a new block.</summary>
    public async Task WriteChannelAsync(IOuting outing, string tag, UnitTag unit, IEnumerable<(TimeSpan Time, double Value)> samples)
    {
        outing.Channels.TryAdd(Resolve<ChannelFactory>()(tag, DataType.Double, DataType.Double, 1, 0, ChannelType.Raw, unit, s_interval, InterpolationMode.Linear));
        var readings = Resolve<IChannelReadingFactory>();
        using var writer = new PeriodicChannelWriter<double>(tag, s_interval, outing, Resolve<ITieredLocalStorage>(), Resolve<IStorageAllocator>(), 256,
            Resolve<IBitConverter>(), readings, Resolve<PeriodicFileChannelBlockFactory>(), Resolve<IPeriodicChannelBlockWriter>(), Resolve<ILogger>(), Resolve<IDocumentAttachmentLocator>());
        foreach (var (time, value) in samples)
            writer.Append(readings.Create(value, time));
        foreach (var attachment in await writer.StopAsync())
            outing.Attachments.TryAdd(attachment);
    }
}
