using System.Diagnostics;
using System.IO;
using Autofac;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Writers;
using GalriRa.Mp4;
using GalriRa.Mp4.v5;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Boxes.Writers;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Tags;
using Qualefen;
using Qualefen.IO;
using Qualefen.Yaml;

namespace GalriRa.Apex.Tests.Mp4;

/// <summary>
/// Writes a v5 recording: a short ffmpeg testsrc video with an "adrv" telemetry track holding
/// three laps of a closed loop between half a lap out and half a lap in (GPS, speed, engine speed,
/// gear, throttle, brake, steering, accelerations), lap events at the line crossings and the outing properties the importer requires. The telemetry
/// definition comes from <see cref="TelemetryDefinitionYaml"/> through the part's importer, the
/// boxes are written by the project's writers; only the data blocks and the mdat that holds them
/// are written here.
/// </summary>
public static class SampleRecording
{
    public const string SupportedSourceTag = "com.qualefen.outing.source.pdr2_5";

    public static readonly TimeSpan LapTime = TimeSpan.FromSeconds(10);

    /// <summary>Rate table 1 at 10 Hz; values are raw integers with SI calibrations.</summary>
    public const string TelemetryDefinitionYaml = """
        Header:
          ID: 6f1f2c4e-9a41-4b7e-8d7e-1b0c2d3e4f50
          Version: 1
          SchemaVersion: 1
          Description: Sample recording
          RateTables:
          - ID: 1
            RateDefinitions:
            - Interval: 1000000
              ChannelDefinitions: [{ID: 1, Type: 5}, {ID: 2, Type: 5}, {ID: 3, Type: 4}, {ID: 4, Type: 4}, {ID: 5, Type: 2}, {ID: 6, Type: 2}, {ID: 7, Type: 2}, {ID: 8, Type: 3}, {ID: 9, Type: 3}, {ID: 10, Type: 3}, {ID: 11, Type: 3}, {ID: 12, Type: 4}, {ID: 13, Type: 2}]
        ChannelDecodes:
        - {ID: 1, Tag: com.qualefen.channel.location.latitude, QuantityTag: com.qualefen.unit.angle, Calibration: {Type: 1, DataType: 10, Gain: 1e-9, Offset: 0, Minimum: '-2000000000', Maximum: '2000000000'}}
        - {ID: 2, Tag: com.qualefen.channel.location.longitude, QuantityTag: com.qualefen.unit.angle, Calibration: {Type: 1, DataType: 10, Gain: 1e-9, Offset: 0, Minimum: '-2000000000', Maximum: '2000000000'}}
        - {ID: 3, Tag: com.qualefen.channel.speed, QuantityTag: com.qualefen.unit.velocity, Calibration: {Type: 1, DataType: 10, Gain: 0.01, Offset: 0, Minimum: '0', Maximum: '65535'}}
        - {ID: 4, Tag: com.qualefen.channel.enginespeed, QuantityTag: com.qualefen.unit.angularvelocity, Calibration: {Type: 1, DataType: 10, Gain: 0.1, Offset: 0, Minimum: '0', Maximum: '65535'}}
        - {ID: 5, Tag: com.qualefen.channel.gear, QuantityTag: com.qualefen.unit.none, Calibration: {Type: 1, DataType: 10, Gain: 1, Offset: 0, Minimum: '0', Maximum: '8'}}
        - {ID: 6, Tag: com.qualefen.channel.throttle.position, QuantityTag: com.qualefen.unit.proportion, Calibration: {Type: 1, DataType: 10, Gain: 0.01, Offset: 0, Minimum: '0', Maximum: '100'}}
        - {ID: 7, Tag: com.qualefen.channel.brake.position, QuantityTag: com.qualefen.unit.proportion, Calibration: {Type: 1, DataType: 10, Gain: 0.01, Offset: 0, Minimum: '0', Maximum: '100'}}
        - {ID: 8, Tag: com.qualefen.channel.steeringangle, QuantityTag: com.qualefen.unit.angle, Calibration: {Type: 1, DataType: 10, Gain: 0.001, Offset: 0, Minimum: '-10000', Maximum: '10000'}}
        - {ID: 9, Tag: com.qualefen.channel.accelerometer.vehicle.x, QuantityTag: com.qualefen.unit.acceleration, Calibration: {Type: 1, DataType: 10, Gain: 0.01, Offset: 0, Minimum: '-30000', Maximum: '30000'}}
        - {ID: 10, Tag: com.qualefen.channel.accelerometer.vehicle.y, QuantityTag: com.qualefen.unit.acceleration, Calibration: {Type: 1, DataType: 10, Gain: 0.01, Offset: 0, Minimum: '-30000', Maximum: '30000'}}
        - {ID: 11, Tag: com.qualefen.channel.location.altitude, QuantityTag: com.qualefen.unit.length, Calibration: {Type: 1, DataType: 10, Gain: 0.1, Offset: 0, Minimum: '-10000', Maximum: '30000'}}
        - {ID: 12, Tag: com.qualefen.channel.location.heading, QuantityTag: com.qualefen.unit.angle, Calibration: {Type: 1, DataType: 10, Gain: 0.001, Offset: 0, Minimum: '0', Maximum: '65535'}}
        - {ID: 13, Tag: com.qualefen.channel.location.fixquality, QuantityTag: com.qualefen.unit.none, Calibration: {Type: 1, DataType: 10, Gain: 1, Offset: 0, Minimum: '0', Maximum: '8'}}
        EventGroups:
        - {ID: 1, Tag: com.qualefen.event.lap.start}
        - {ID: 2, Tag: com.qualefen.event.lap.end}
        """;

    private const double s_radius = 60, s_earthRadius = 6371000, s_latitude = 0.8, s_longitude = 0.15;

    /// <summary>
    /// Writes the recording to <paramref name="path"/> (overwritten).
    /// </summary>
    public static void Write(string path, string sourceTag = SupportedSourceTag, string vehicleMake = "Velrator", int laps = 3, DateTimeOffset? timestamp = null)
    {
        var duration = LapTime * (laps + 1);
        WriteVideo(path, duration);

        using var container = BuildContainer();
        var definition = ImportDefinition(container.Resolve<ITelementryFileImporter>(), TelemetryDefinitionYaml);
        var data = WriteDataBlocks(definition, container.Resolve<StreamWriterFactory>(), container.Resolve<INumberValueWriter>(), laps);

        var dataOffset = AppendMediaData(path, data);

        var quantities = definition.Quantities;
        var angleId = quantities.First(q => q.Value == QuantityTags.Angle).Key;
        var properties = container.Resolve<IBoxOutingPropertyFactory>();
        var siValues = container.Resolve<ISiValueFactory>();
        IBoxOutingProperty Si(string tag, double value) => properties.Create(siValues.Create(value, angleId, NumericDataType.F64), tag, MP4PropertyType.SIValue);
        var latitudeDelta = s_radius / s_earthRadius;
        var longitudeDelta = latitudeDelta / Math.Cos(s_latitude);
        var outingProperties = new List<IBoxOutingProperty>
        {
            properties.Create(timestamp ?? new DateTimeOffset(2024, 5, 4, 10, 0, 0, TimeSpan.FromHours(2)), "com.qualefen.outingproperty.timestamp", MP4PropertyType.DateTime),
            properties.Create(sourceTag, "com.qualefen.outingproperty.source.tag", MP4PropertyType.NullTerminatedString),
            properties.Create(vehicleMake, "com.qualefen.outingproperty.vehicle.make", MP4PropertyType.NullTerminatedString),
            properties.Create(OutingTypeTags.Circuit, "com.qualefen.outingproperty.outing.type.tag", MP4PropertyType.NullTerminatedString),
            properties.Create(Guid.NewGuid(), "com.qualefen.outingproperty.outing.id", MP4PropertyType.GuidType),
            properties.Create(definition.Id, "com.qualefen.outingproperty.telemetry.id", MP4PropertyType.GuidType),
            properties.Create(definition.Version, "com.qualefen.outingproperty.telemetry.version", MP4PropertyType.Version),
            properties.Create(definition.SchemaVersion, "com.qualefen.outingproperty.telemetry.schemaversion", MP4PropertyType.Version),
            Si("com.qualefen.outingproperty.location.minimum.latitude", s_latitude - latitudeDelta),
            Si("com.qualefen.outingproperty.location.minimum.longitude", s_longitude - longitudeDelta),
            Si("com.qualefen.outingproperty.location.maximum.latitude", s_latitude + latitudeDelta),
            Si("com.qualefen.outingproperty.location.maximum.longitude", s_longitude + longitudeDelta),
            Si("com.qualefen.outingproperty.location.center.latitude", s_latitude),
            Si("com.qualefen.outingproperty.location.center.longitude", s_longitude),
        };

        var version = new Version(1, 0, 0);
        var entry = new GalriRaContainerBox
        {
            GalriRaVersionInformationBox = new GalriRaVersionInformationBox(GalriRaFileVersions.V5, version, version, version, sourceTag),
            OutingPropertiesBox = new OutingPropertiesBox(outingProperties),
            UnitsDatabaseBox = new UnitsDatabaseBox(quantities.ToDictionary(q => q.Key, q => q.Value == QuantityTags.None ? UnitTags.None.Value : q.Value.Value + ".si")),
            ChannelRatesBox = new ChannelRatesBox(definition.RateTables.Values.ToList()),
            ChannelPropertiesBox = new ChannelPropertiesBox(definition.Channels.Values.ToList()),
            EventGroupsBox = new EventGroupsBox(definition.EventGroups.ToDictionary(e => e.Key, e => e.Value.Tag)),
        };
        AddTrack(container, path, "adrv", entry, dataOffset, (uint)data.Length, duration);
    }

    /// <summary>
    /// Writes a legacy v4 recording of <paramref name="seconds"/> seconds at 10 Hz: a 'ctbx'
    /// track whose 'marl' sample entry holds the header (version 4.0), values (car name, UTC
    /// timestamp, time zone, software version) and dictionary (latitude, longitude, speed) boxes, and a chunk of
    /// channel readings: absolute ones for the positions, relative ones for the speed after the
    /// first second. The sample entry and the readings follow the v4 readers' layout, byte by
    /// byte; the track around them is written by the project's writers. With
    /// <paramref name="unlistedChannel"/>, each relative speed follows a relative reading of a
    /// channel the dictionary does not list, 50 ms on, and goes back by as much.
    /// </summary>
    public static void WriteV4(string path, int seconds = 3, bool unlistedChannel = false)
    {
        var duration = TimeSpan.FromSeconds(seconds);
        WriteVideo(path, duration);
        using var container = BuildContainer(builder => builder.RegisterType<V4SampleEntryWriter>().As<ISampleEntryWriter<IGalriRaSampleEntry>>());
        var streamWriterFactory = container.Resolve<StreamWriterFactory>();

        var data = WriteBytes(streamWriterFactory, writer =>
        {
            int lastSpeed = 0;
            for (var i = 0; i <= seconds * 10; i++)
            {
                var time = TimeSpan.FromMilliseconds(100 * i);
                var values = Sample(time);
                for (var channel = 1u; channel <= 3; channel++)
                {
                    var value = (int)Math.Round(values[channel - 1] / (channel == 3 ? 0.01 : 1e-9));
                    if (channel == 3 && i >= 10)
                    {
                        var delta = unlistedChannel ? (int)TimeSpan.FromMilliseconds(50).Ticks : 0;
                        if (unlistedChannel)
                        {
                            // channel 4 (id offset +2); the speed's id offset is then -1.
                            writer.WriteUnsignedInt(1u << 30 | 2u << 24);
                            writer.WriteInt(delta);
                        }

                        // type 1 (relative), channel id offset +1 (6 bits), value offset (24 bits);
                        // the timestamp is a delta from the previous reading's.
                        writer.WriteUnsignedInt(1u << 30 | (unlistedChannel ? 0x3Fu : 1u) << 24 | (uint)(value - lastSpeed) & 0xFFFFFF);
                        writer.WriteInt(-delta);
                    }
                    else
                    {
                        // type 3 (absolute), valid, channel id (29 bits); value and ticks.
                        writer.WriteUnsignedInt(3u << 30 | 1u << 29 | channel);
                        writer.WriteInt(value);
                        writer.WriteLong(time.Ticks);
                    }

                    lastSpeed = channel == 3 ? value : lastSpeed;
                }
            }
        });
        ulong dataOffset = AppendMediaData(path, data);

        var entry = new V4SampleEntry(WriteBytes(streamWriterFactory, writer =>
        {
            void Box(string type, Action content)
            {
                var start = writer.Position;
                writer.WriteUnsignedInt(0);
                writer.WriteUtf8String(type);
                content();
                var end = writer.Position;
                writer.Position = start;
                writer.WriteUnsignedInt((uint)(end - start));
                writer.Position = end;
            }

            void Text(string text, int length) => writer.WriteRawBytes([.. System.Text.Encoding.UTF8.GetBytes(text), .. new byte[length - System.Text.Encoding.UTF8.GetByteCount(text)]]);
            void Value(string property, string type) { writer.WriteUtf8String(property); writer.WriteUtf8String(type); }

            Box("marl", () =>
            {
                writer.WriteRawBytes(new byte[6]);
                writer.WriteUnsignedShort(1);
                Box("mrlh", () => { writer.WriteUnsignedShort(4); writer.WriteUnsignedShort(0); });
                Box("mrlv", () =>
                {
                    Value("id  ", "strs");
                    Text("Sample car", 64);
                    Value("tstm", "tstm");
                    writer.WriteUnsignedLong((ulong)(new DateTimeOffset(2024, 5, 4, 8, 0, 0, TimeSpan.Zero) - DateTimeOffset.UnixEpoch).Ticks);
                    Value("zone", "strs");
                    Text("UTC", 64);
                    Value("swvs", "strs");
                    Text("4.0.0", 64);
                });
                Box("mrld", () =>
                {
                    foreach (var (id, name, quantity, multiplier) in new[] { (1u, "Latitude", 7u, 1e-9), (2u, "Longitude", 7u, 1e-9), (3u, "Speed", 3u, 0.01) })
                    {
                        writer.WriteUnsignedInt(id);
                        writer.WriteUnsignedInt(quantity);
                        writer.WriteUnsignedInt(0);
                        Text("", 64);
                        writer.WriteUnsignedInt(7);
                        writer.WriteUnsignedLong((ulong)TimeSpan.FromMilliseconds(100).Ticks);
                        writer.WriteInt(int.MinValue);
                        writer.WriteInt(int.MaxValue);
                        writer.WriteDouble(int.MinValue * multiplier);
                        writer.WriteDouble(int.MaxValue * multiplier);
                        writer.WriteDouble(multiplier);
                        writer.WriteDouble(0);
                        Text(name, 64);
                        Text(name, 256);
                    }
                });
            });
        }));
        AddTrack(container, path, "ctbx", entry, dataOffset, (uint)data.Length, duration);
    }

    private static IContainer BuildContainer(Action<ContainerBuilder>? register = null)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<QualefenYamlModule>();
        builder.RegisterModule<GalriRaDataAccessMp4Module>();
        builder.RegisterModule<GalriRaMp4Module>();
        builder.RegisterType<GalriRaTrackWriter>().As<IGalriRaTrackWriter>();
        register?.Invoke(builder);
        return builder.Build();
    }

    private static byte[] WriteBytes(StreamWriterFactory streamWriterFactory, Action<IStreamWriter> write)
    {
        using var stream = new MemoryStream();
        using (var owned = streamWriterFactory(stream, false))
        {
            write(owned.Value);
        }

        return stream.ToArray();
    }

    /// <summary>
    /// Appends an mdat holding <paramref name="data"/> after the movie box (the track writer moves
    /// the movie box behind it) and returns the data's file offset.
    /// </summary>
    private static ulong AppendMediaData(string path, byte[] data)
    {
        using var file = new FileStream(path, FileMode.Append);
        var offset = (ulong)file.Length + 8;
        file.Write([.. System.BitConverter.GetBytes((uint)data.Length + 8u).Reverse(), .. "mdat"u8, .. data]);
        return offset;
    }

    /// <summary>
    /// Adds a track of one sample (the data at <paramref name="dataOffset"/>) with the sample
    /// entry and handler given, through the project's track writer.
    /// </summary>
    private static void AddTrack(IContainer container, string path, string handler, IGalriRaSampleEntry entry, ulong dataOffset, uint size, TimeSpan duration)
    {
        byte[] noFlags = [0, 0, 0];
        var milliseconds = (ulong)duration.TotalMilliseconds;
        var sampleTable = new SampleTableBox<IGalriRaSampleEntry>(noFlags, 0,
            new SampleDescriptionBox<IGalriRaSampleEntry>(noFlags, 0, 1, [entry]),
            new TimeToSampleBox(noFlags, 0, 1, [1u], [(uint)milliseconds]),
            new SampleToChunkBox(noFlags, 0, 1, [1u], [1u], [1u]),
            new SampleSizeBox(noFlags, 0, 0, 1, [size]),
            new ChunkOffsetBox(noFlags, 0, [(uint)dataOffset]));
        var media = new MediaBox(
            new MediaHeaderBox(noFlags, 0, 0, milliseconds, 0, 1000, 0x55C4),
            new HandlerReferenceBox(noFlags, 0, handler, "Telemetry"),
            new MediaInformationBox(new DataInformationBox(new DataReferenceBox([new DataEntryUrlBox(null, [0, 0, 1], 0)], noFlags, 0)), sampleTable, noFlags, 0));
        var track = container.Resolve<GalriRaTrackFactory>()(new TrackHeaderBox(0, 0, 2, milliseconds, false, 0, 0, [0, 0, 1], 0), media);

        var mp4File = container.Resolve<IMp4FileReader>().ReadFromFile(path);
        container.Resolve<IGalriRaTrackWriter>().WriteAsync(track, mp4File).GetAwaiter().GetResult();
    }

    /// <summary>A v4 'marl' sample entry, already serialized.</summary>
    private sealed record V4SampleEntry(byte[] Bytes) : IGalriRaSampleEntry
    {
        public ushort DataReferenceIndex => 1;
    }

    /// <summary>Writes <see cref="V4SampleEntry"/> bytes as they are; the part has no v4 writers.</summary>
    private sealed class V4SampleEntryWriter : ISampleEntryWriter<IGalriRaSampleEntry>
    {
        public void Write(IGalriRaSampleEntry sampleEntry, IStreamWriter streamWriter) => streamWriter.WriteRawBytes(((V4SampleEntry)sampleEntry).Bytes);
    }

    /// <summary>Reads a telemetry definition YAML through the part's importer.</summary>
    public static ITelemetryDataDefinition ImportDefinition(ITelementryFileImporter importer, string yaml)
    {
        var yamlPath = Path.GetTempFileName();
        try
        {
            File.WriteAllText(yamlPath, yaml);
            return importer.Import(yamlPath);
        }
        finally
        {
            File.Delete(yamlPath);
        }
    }

    /// <summary>Writes a plain video with ffmpeg's testsrc (no telemetry track).</summary>
    public static void WriteVideo(string path, TimeSpan duration)
    {
        using var ffmpeg = Process.Start("ffmpeg", ["-v", "error", "-y", "-f", "lavfi", "-i", $"testsrc=duration={duration.TotalSeconds}:size=64x48:rate=10", "-pix_fmt", "yuv420p", path]);
        ffmpeg.WaitForExit();
        if (ffmpeg.ExitCode != 0)
        {
            throw new InvalidOperationException($"ffmpeg exited with {ffmpeg.ExitCode}.");
        }
    }

    /// <summary>
    /// One channels block a second (rate table 1) and a lap event at each lap start and end:
    /// u64 timestamp ticks, u8 type (1 channels, 2 event), then u8 rate table id, u32 payload
    /// length and the samples in rate-definition order, or u16 event group id.
    /// </summary>
    private static byte[] WriteDataBlocks(ITelemetryDataDefinition definition, StreamWriterFactory streamWriterFactory, INumberValueWriter numberWriter, int laps)
    {
        var rateDefinition = definition.RateTables[1].RateDefinitions[0];
        var channels = rateDefinition.ChannelDefinitions.Values.ToList();
        var interval = rateDefinition.Interval;
        var perBlock = (int)(TimeSpan.FromSeconds(1) / interval);
        var sampleSize = (uint)channels.Sum(c => c.RawDataType.SizeInBytes());
        return WriteBytes(streamWriterFactory, writer =>
        {
            void Event(TimeSpan at, ushort group)
            {
                writer.WriteUnsignedLong((ulong)at.Ticks);
                writer.WriteByte(2);
                writer.WriteUnsignedShort(group);
            }

            var samples = (int)(LapTime * (laps + 1) / interval) + 1;
            for (var first = 0; first < samples; first += perBlock)
            {
                var start = interval * first;
                // the line is half a lap on from where the recording starts
                var lap = start - LapTime / 2;
                if (lap >= TimeSpan.Zero && lap.Ticks % LapTime.Ticks == 0)
                {
                    if (lap > TimeSpan.Zero)
                    {
                        Event(start, 2);
                    }

                    if (lap < LapTime * laps)
                    {
                        Event(start, 1);
                    }
                }

                var count = Math.Min(perBlock, samples - first);
                writer.WriteUnsignedLong((ulong)start.Ticks);
                writer.WriteByte(1);
                writer.WriteByte(1);
                writer.WriteUnsignedInt(sampleSize * (uint)count);
                for (var i = first; i < first + count; i++)
                {
                    var values = Sample(interval * i);
                    foreach (var channel in channels)
                    {
                        var calibration = (INumericCalibrationDefinition)definition.Channels[channel.Id].Calibration;
                        numberWriter.Write(channel.RawDataType.Of(Math.Round((values[channel.Id - 1] - calibration.Offset) / calibration.Gain)), writer);
                    }
                }
            }
        });
    }

    /// <summary>
    /// The values at <paramref name="time"/> in SI units, in channel id order: a circle of 60 m
    /// driven with a speed that rises and falls twice a lap, at 100 m altitude with a GPS fix.
    /// </summary>
    public static double[] Sample(TimeSpan time)
    {
        var phase = 2 * Math.PI * (time / LapTime);
        var angle = phase + 0.3 * Math.Sin(2 * phase);
        var angularSpeed = 2 * Math.PI / LapTime.TotalSeconds * (1 + 0.6 * Math.Cos(2 * phase));
        var speed = s_radius * angularSpeed;
        var acceleration = -s_radius * 2 * Math.PI / LapTime.TotalSeconds * 0.6 * Math.Sin(2 * phase) * 4 * Math.PI / LapTime.TotalSeconds;
        return
        [
            s_latitude + s_radius / s_earthRadius * Math.Cos(angle),
            s_longitude + s_radius / s_earthRadius / Math.Cos(s_latitude) * Math.Sin(angle),
            speed,
            (1000 + speed * 120) * 2 * Math.PI / 60,
            Math.Clamp(1 + (int)(speed / 12), 1, 6),
            acceleration > 0 ? Math.Min(1, 0.3 + acceleration / 10) : 0,
            acceleration < 0 ? Math.Min(1, -acceleration / 10) : 0,
            Math.Atan(2.6 / s_radius),
            speed * speed / s_radius,
            acceleration,
            100,
            (angle + Math.PI / 2) % (2 * Math.PI),
            2,
        ];
    }
}
