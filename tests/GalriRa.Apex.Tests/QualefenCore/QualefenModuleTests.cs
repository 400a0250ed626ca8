/*
 * Covers the core module's services through one container recipe: unit conversion and naming,
 * endian-aware stream writing and reading, policy-driven concurrent caches with memory trimming,
 * and time-region collections. Build maps ILifecycleService to the proxying lifecycle service's
 * single instance, so OnTrimMemory called on the proxy reaches whatever subscribed through the
 * plain interface. EvictingPolicy lets a test trigger eviction by hand and records the keys the
 * cache reports as added.
 */
using System.IO;
using Autofac;
using GalriRa.Tags;
using Qualefen;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.IO;
using Qualefen.Services;
using Qualefen.TimeRegions;

namespace GalriRa.Apex.Tests.QualefenCore;

public class QualefenModuleTests
{
    private static IContainer Build()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        // As the app's CoreServiceProviderFactory does.
        builder.Register(c => c.Resolve<IProxyingLifecycleService>()).As<ILifecycleService>().SingleInstance();
        return builder.Build();
    }

    [Fact]
    public void ConvertsMeasurementAndNamesItsUnits()
    {
        using var container = Build();
        var units = container.Resolve<IUnitsDatabaseService>();
        var measurement = container.Resolve<IMeasurementFactory>().Create<double>(90);

        // 90 km/h divided by 3.6 gives 25 m/s.
        var (converted, result) = units.TryConvert(measurement, UnitTags.Kph, UnitTags.Mps);

        Assert.True(converted);
        // Precision 9 compares to nine decimal places.
        Assert.Equal(25, result.AsDouble(), 9);
        Assert.Equal("25 m/s", $"{result.AsDouble()} {units.GetUnitAbbreviation(UnitTags.Mps)}");
        Assert.Equal("Kilometres per hour", units.GetUnitDescription(UnitTags.Kph));
        Assert.Equal("Velocity", units.GetQuantityDescription(QuantityTags.Velocity));
    }

    [Fact]
    public void ConversionAppliesOffsetsAndRejectsOtherQuantities()
    {
        using var container = Build();
        var units = container.Resolve<IUnitsDatabaseService>();

        // An offset conversion: 20 × 9/5 + 32 = 68.
        Assert.Equal(68, units.Convert(20, UnitTags.Centigrade, UnitTags.Fahrenheit), 4);
        // Speed to length crosses quantities, which throws rather than returning a value.
        Assert.Throws<NotSupportedException>(() => units.Convert(1, UnitTags.Kph, UnitTags.Metre));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StreamWriteReadRoundTrip(bool isLittleEndian)
    {
        using var container = Build();
        using var stream = new MemoryStream();
        var time = new DateTime(2024, 5, 1, 12, 30, 0, DateTimeKind.Utc);

        // Disposing the writer ends writing before the stream is rewound for the reader.
        using (var writer = container.Resolve<StreamWriterFactory>()(stream, isLittleEndian))
        {
            writer.Value.WriteInt(0x01020304);
            writer.Value.WriteDouble(-1.5);
            writer.Value.WriteDateTime(time);
            // The string contains a non-ASCII dash, so its UTF-8 byte count differs from its
            // character count.
            writer.Value.WriteLengthPrefixedUtf8String("Spa–Francorchamps");
            writer.Value.WriteNullTerminatedUtf8String("lap");
        }

        // 0x01020304 is stored low byte first when little-endian, so the first byte is 4;
        // big-endian puts 1 first.
        Assert.Equal(isLittleEndian ? 4 : 1, stream.ToArray()[0]);
        stream.Position = 0;
        using var reader = container.Resolve<StreamReaderFactory>()(stream, isLittleEndian);
        Assert.Equal(0x01020304, reader.Value.ReadInt());
        Assert.Equal(-1.5, reader.Value.ReadDouble());
        Assert.Equal(time, reader.Value.ReadDateTime());
        Assert.Equal("Spa–Francorchamps", reader.Value.ReadLengthPrefixedUtf8String());
        Assert.Equal("lap", reader.Value.ReadNullTerminatedUtf8String());
        // Position equal to Length shows every written byte was read back.
        Assert.Equal(reader.Value.Length, reader.Value.Position);
    }

    [Fact]
    public void StreamReaderRejectsLengthPastTheEnd()
    {
        using var container = Build();
        // Read big-endian, the first four bytes give a length of 9, but only 2 bytes follow.
        using var stream = new MemoryStream(new byte[] { 0, 0, 0, 9, 1, 2 });
        using var reader = container.Resolve<StreamReaderFactory>()(stream, false);

        Assert.Throws<InvalidDataException>(() => reader.Value.ReadLengthPrefixedRawBytes());
    }

    [Fact]
    public void CacheWithDefaultPoliciesIsFlushedWhenMemoryIsTrimmed()
    {
        using var container = Build();
        // Only the cache made with default policies is flushed by the trim below; the one from
        // plain Create keeps its entry.
        var cache = container.Resolve<IConcurrentEternalCacheFactory<string, object>>().CreateWithDefaultPolicies();
        var kept = container.Resolve<IConcurrentEternalCacheFactory<string, object>>().Create();
        cache.TryAdd("a", new object());
        kept.TryAdd("a", new object());

        container.Resolve<IProxyingLifecycleService>().OnTrimMemory();

        Assert.False(cache.Contains("a"));
        Assert.True(kept.Contains("a"));
    }

    [Fact]
    public void CacheEvictsTheKeysAPolicyPicks()
    {
        using var container = Build();
        var policy = new EvictingPolicy();
        var cache = container.Resolve<IConcurrentEternalCacheFactory<string, object>>().Create(new[] { policy });
        cache.TryAdd("old", new object());
        cache.TryAdd("new", new object());

        // Raising EvictionAdvised hands the picker to the cache. The picker selects only old, so
        // only old is removed.
        policy.Evict(entries => entries.Where(e => e.Key == "old").Select(e => e.Key));

        Assert.False(cache.Contains("old"));
        Assert.True(cache.Contains("new"));
        // OnAdd is called once for each added key, in insertion order.
        Assert.Equal(new[] { "old", "new" }, policy.Added);
    }

    [Fact]
    public void TimeRegionCollectionFindsFastestLapsAndRejectsOverlaps()
    {
        using var container = Build();
        var region = container.Resolve<TimeRegionFactory>();
        // The laps last 60, 57 and 57 s, so laps 2 and 3 tie as fastest.
        var laps = container.Resolve<TimeRegionCollectionFactory>()(new List<ITimeRegion>
        {
            region(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(60), TimeRegionType.Lap, "Lap 1"),
            region(TimeSpan.FromSeconds(61), TimeSpan.FromSeconds(118), TimeRegionType.Lap, "Lap 2"),
            region(TimeSpan.FromSeconds(119), TimeSpan.FromSeconds(176), TimeRegionType.Lap, "Lap 3"),
        });
        // A corner region is not a lap, so the fastest-lap result does not include it.
        laps.Add(region(TimeSpan.FromSeconds(180), TimeSpan.FromSeconds(185), TimeRegionType.CornerLeft));

        var (found, fastest) = laps.TryGetFastestLaps();

        Assert.True(found);
        Assert.Equal(new[] { "Lap 2", "Lap 3" }, fastest.Select(l => l.DisplayName));
        Assert.Equal("Lap 1", laps.GetTimeRegionAt(TimeSpan.FromSeconds(30)).DisplayName);
        Assert.False(laps.TryGetFastest(TimeRegionType.Straight).success);
        // 170 to 178 s overlaps Lap 3's 119 to 176 s, so Add throws.
        Assert.Throws<ArgumentException>(() => laps.Add(region(TimeSpan.FromSeconds(170), TimeSpan.FromSeconds(178), TimeRegionType.Lap)));
    }

    private sealed class EvictingPolicy : ICachePolicy<string, object>
    {
        public List<string> Added { get; } = new();

        public void OnAdd(string key, object value) => Added.Add(key);
        public void OnRemove(string key, object value) { }
        public void OnGet(string key, object value) { }
        public void OnClear() { }

        /// <summary>
        /// Declared to satisfy the interface; this policy never raises FlushAdvised.
        /// </summary>
        public event EventHandler FlushAdvised;
        public event EventHandler<CachePolicyEvictionEventArgs<string, object>> EvictionAdvised;

        public void Evict(Func<IEnumerable<KeyValuePair<string, object>>, IEnumerable<string>> picker)
            => EvictionAdvised?.Invoke(this, new CachePolicyEvictionEventArgs<string, object>(picker));
    }
}
