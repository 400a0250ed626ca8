/*
 * Writes a periodic short channel and an aperiodic double channel for one outing, then reads both
 * back through the channel reader factory. Each writer returns attachments when it stops, and
 * these are added to the outing. The periodic reader is checked for block start times, sample
 * counts, decoded samples and a single indexed sample. The aperiodic reader is checked for how
 * duplicate and out-of-order timestamps are resolved. A channel that was never written reports no
 * data and no blocks.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Storage;
using Qualefen.IO;
using Qualefen.Logging;

namespace GalriRa.Apex.Tests.DataAccess;

/// <summary>LiteDB 5.0.21 builds its shared type mappers unsafely across threads, so these run one at a time.</summary>
[Collection("LiteDB")]
public class ChannelDataTests
{
    /// <summary>
    /// Sample spacing of the periodic channel; block start times are divided by it to recover
    /// sample indexes.
    /// </summary>
    private static readonly TimeSpan s_interval = TimeSpan.FromMilliseconds(100);

    [Fact]
    public async Task PeriodicAndAperiodicSamplesWrittenToBlocksAreReadBack()
    {
        using var data = new DataAccessTestData();
        var outing = data.NewOuting(DateTime.UtcNow);
        var readings = data.Resolve<IChannelReadingFactory>();

        // a gap after the fifth sample and a buffer of three give blocks of 3, 2 and 3 samples
        using (var speed = new PeriodicChannelWriter<short>("speed", s_interval, outing, data.Resolve<ITieredLocalStorage>(), data.Resolve<IStorageAllocator>(), 3,
                   data.Resolve<IBitConverter>(), readings, data.Resolve<PeriodicFileChannelBlockFactory>(), data.Resolve<IPeriodicChannelBlockWriter>(), data.Resolve<ILogger>(), data.Resolve<IDocumentAttachmentLocator>()))
        {
            foreach (var i in new[] { 0, 1, 2, 3, 4, 10, 11, 12 })
                speed.Append(readings.Create((short)(i * 10), s_interval * i));
            // The readers below find channel data through the outing, so each attachment returned
            // on stop is added to it.
            foreach (var attachment in await speed.StopAsync())
                outing.Attachments.TryAdd(attachment);
        }

        using (var gear = new AperiodicChannelWriter<double>("gear", outing, data.Resolve<ITieredLocalStorage>(), data.Resolve<IStorageAllocator>(), 3,
                   data.Resolve<IBitConverter>(), readings, data.Resolve<AperiodicFileChannelBlockFactory>(), data.Resolve<IAperiodicChannelBlockWriter>(), data.Resolve<ILogger>(), data.Resolve<IDocumentAttachmentLocator>()))
        {
            // The 2.0 timestamp arrives after 2.5, and the second 2.5 repeats the first, which
            // exercises the rules checked at the end of the test.
            foreach (var (seconds, value) in new[] { (1.0, 1.0), (2.5, 2.0), (2.5, 3.0), (2.0, 9.0), (7.0, 2.0) })
                gear.Append(readings.Create(value, TimeSpan.FromSeconds(seconds)));
            foreach (var attachment in gear.Stop())
                outing.Attachments.TryAdd(attachment);
        }

        var readers = data.Resolve<ChannelReaderFactory>();
        using var speedReader = readers("speed", outing);
        Assert.True(speedReader.HasData);
        var blocks = (await speedReader.ReadPeriodicBlocksAsync(default)).ToList();
        // Dividing the start times by the interval gives sample indexes 0, 3 and 10; the last
        // block starts at 10 because of the jump in the written indexes.
        Assert.Equal(new[] { (0, 3), (3, 2), (10, 3) }, blocks.Select(b => ((int)(b.StartTime / s_interval), b.NumberOfSamples)));
        Assert.Equal(new short[] { 0, 10, 20, 30, 40, 100, 110, 120 }, await speedReader.ReadPeriodicSamplesAsync<short>(blocks, default));
        // Index 1 of the third block is the sample written at index 11, whose value is 11 * 10 =
        // 110.
        Assert.Equal((short)110, await speedReader.ReadSinglePeriodicSampleAsync<short>(blocks[2], 1, default));

        // a repeated timestamp replaces the value, an earlier one is dropped
        using var gearReader = readers("gear", outing);
        var gearBlocks = await gearReader.ReadAperiodicBlocksAsync(default);
        var samples = await gearReader.ReadAperiodicSamplesAsync<double>(gearBlocks, default);
        Assert.Equal(new[] { (1.0, 1.0), (2.5, 3.0), (7.0, 2.0) }, samples.Select(s => (s.Timestamp.TotalSeconds, s.Value)));
        // Three of the five appended gear samples remain, all in one block, so index 2 is the last
        // of them, at 7 s.
        Assert.Equal(7.0, (await gearReader.ReadSingleAperiodicSampleAsync<double>(Assert.Single(gearBlocks), 2, default)).Timestamp.TotalSeconds);
        // A channel name that was never written reports no data, and reading its periodic blocks
        // gives an empty sequence.
        Assert.False(readers("rpm", outing).HasData);
        Assert.Empty(await readers("rpm", outing).ReadPeriodicBlocksAsync(default));
    }
}
