/*
 * Generates a one-second test video with ffmpeg in a fresh temporary folder and builds an Autofac
 * container from the MP4 module, then checks reading and editing against that file. The checks
 * cover the box tree, the video track's chunks and duration, QuickTime metadata written and read
 * back, the same track read over a local HTTP server, refusal of truncated or unsuitable files,
 * box header round trips and the bytes of an audio sample entry. xUnit creates a new instance for
 * each test, so each test gets its own file and container, and Dispose removes both. The helpers
 * at the end share stream reader and writer factories resolved from the container.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Autofac;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Headers;
using GalriRa.DataAccess.Mp4.Readers;
using GalriRa.DataAccess.Mp4.SeekableStream;
using GalriRa.DataAccess.Mp4.Writers;
using Qualefen;
using Qualefen.IO;

namespace GalriRa.Apex.Tests.DataAccessMp4;

/// <summary>
/// Reads and edits a one-second MP4 made by ffmpeg, through the part's own Autofac module.
/// </summary>
public sealed class Mp4FileTests : IDisposable
{
    /// <summary>
    /// A unique temporary folder per instance, deleted recursively in Dispose along with the video
    /// in it.
    /// </summary>
    private readonly string m_folder = Directory.CreateTempSubdirectory("mp4-").FullName;
    private readonly string m_videoPath;
    private readonly IContainer m_container;
    private readonly IMp4FileReader m_reader;

    public Mp4FileTests()
    {
        m_videoPath = Path.Combine(m_folder, "video.mp4");
        // testsrc at 10 frames per second for one second gives the 10 samples that later tests
        // count; the picture is 64x48 in yuv420p.
        using (var ffmpeg = Process.Start("ffmpeg", ["-v", "error", "-f", "lavfi", "-i", "testsrc=duration=1:size=64x48:rate=10", "-pix_fmt", "yuv420p", m_videoPath]))
        {
            // Waits for ffmpeg and fails the constructor on a non-zero exit, so no test runs
            // against a missing or partial file.
            ffmpeg.WaitForExit();
            Assert.Equal(0, ffmpeg.ExitCode);
        }

        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenModule>();
        builder.RegisterModule<GalriRaDataAccessMp4Module>();
        m_container = builder.Build();
        m_reader = m_container.Resolve<IMp4FileReader>();
    }

    public void Dispose()
    {
        m_container.Dispose();
        Directory.Delete(m_folder, true);
    }

    [Fact]
    public void ReadsTheBoxTreeTheVideoTrackItsChunksAndTheDuration()
    {
        using var mp4File = m_reader.ReadFromFile(m_videoPath);
        var mediaData = mp4File.RootBoxes.GetFirstOrDefault(FourCCs.MediaData);
        // The sample-size box is found by recursive search below the movie box.
        Assert.NotNull(mp4File.RootBoxes.GetFirstOrDefault(FourCCs.Movie)?.Children?.GetRecursiveFirstOrDefault(FourCCs.SampleSize));

        var (track, duration) = ReadVideoTrack(mp4File);
        // Chunk sample counts add up to the 10 generated frames.
        Assert.Equal(10L, track.Chunks.Sum(chunk => chunk.Samples));
        // Chunk byte sizes add up to the total of the sample-size table; both sums are taken as
        // long.
        Assert.Equal(track.SampleSizeBox.SampleSizes.Sum(size => (long)size), track.Chunks.Sum(chunk => (long)chunk.Size));
        // Each chunk lies wholly inside the media data content, from ContentOffset up to End minus
        // the chunk's size.
        Assert.All(track.Chunks, chunk => Assert.InRange(chunk.Offset, mediaData.ContentOffset, mediaData.End - chunk.Size));
        // Track.Offset equals the negated media time of the first edit-list entry divided by the
        // media timescale, in seconds.
        Assert.Equal(-(double)track.EditListBox.Entries[0].MediaTime / track.MediaHeaderBox.Timescale, track.Offset, 6);
        // The calculated duration is within 0.01 s of one second.
        Assert.Equal(1.0, duration.TotalSeconds, 2);
    }

    [Fact]
    public void WritesQuickTimeMetadataIntoTheFileAndReadsItBack()
    {
        // The first write sets two keys.
        WriteMetadata(new Dictionary<string, string> { [QuickTimeMetadataKeys.Displayname] = "Lap one", [QuickTimeMetadataKeys.Identifier] = "a1" });
        // The second write replaces the metadata box the first one left at the end of the movie box.
        var metadata = new Dictionary<string, string> { [QuickTimeMetadataKeys.Displayname] = "Lap two" };
        WriteMetadata(metadata);

        using var mp4File = m_reader.ReadFromFile(m_videoPath);
        using var streamReader = m_container.Resolve<StreamReaderFactory>()(mp4File.FileStream, false);
        // Only the second write's single key remains, so the first metadata box was replaced
        // rather than merged.
        Assert.Equal(metadata, m_container.Resolve<IQuickTimeMetadataReader>().Read(mp4File, streamReader.Value));
        // The sample data still reads as 10 samples after the rewrite.
        Assert.Equal(10L, ReadVideoTrack(mp4File).Track.Chunks.Sum(chunk => chunk.Samples));
    }

    [Fact]
    public void ReadsTheSameTrackOverHttp()
    {
        // Port 0 lets the OS pick a free port; the listener is stopped straight away so the server
        // can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        using var server = m_container.Resolve<SeekableHttpStreamServerFactory>()(m_folder, port, "127.0.0.1");
        server.StartServer();

        using var localFile = m_reader.ReadFromFile(m_videoPath);
        using var remoteFile = m_reader.ReadFromHttpStream(new Uri($"http://127.0.0.1:{port}/video.mp4"), 512);
        // The chunk lists from the local file and from HTTP must match item by item.
        Assert.Equal(ReadVideoTrack(localFile).Track.Chunks, ReadVideoTrack(remoteFile).Track.Chunks);
    }

    [Fact]
    public void RejectsATruncatedFileAndMetadataWhenTheMovieBoxIsNotLast()
    {
        var bytes = File.ReadAllBytes(m_videoPath);
        // Dropping the last 100 bytes cuts into a box, so reading throws InvalidDataException;
        // Dispose only runs if a file is returned.
        File.WriteAllBytes(m_videoPath, bytes[..^100]);
        Assert.Throws<InvalidDataException>(() => m_reader.ReadFromFile(m_videoPath).Dispose());

        // A free box after the movie box: appending metadata would land outside it.
        File.WriteAllBytes(m_videoPath, [.. bytes, 0, 0, 0, 8, .. "free"u8]);
        // WriteMetadata refuses with Mp4ReadException, and the file keeps its length plus the
        // 8-byte free box, so nothing was appended.
        Assert.Throws<Mp4ReadException>(() => WriteMetadata(new Dictionary<string, string> { ["key"] = "value" }));
        Assert.Equal(bytes.Length + 8, new FileInfo(m_videoPath).Length);
    }

    [Fact]
    public void ABoxHeaderOfEachTypeReadsBackAsWritten()
    {
        // The four characters free as an unsigned integer code.
        var fourCC = m_container.Resolve<IFourCCInterpreter>().ConvertToUInt("free");
        foreach (var type in new[] { BoxHeaderType.Standard, BoxHeaderType.Extended, BoxHeaderType.Final })
        {
            // The header and a four-byte body, so a final box runs to the end of the stream.
            var writer = m_container.Resolve<IBoxHeaderWriterRepository>().GetWriter(type);
            // The header size is the writer's supported size, and the box size adds the four-byte
            // body written next.
            var header = new BoxHeader("free", fourCC, (uint)writer.SupportedHeaderSize, (ulong)writer.SupportedHeaderSize + 4, type);
            var bytes = WriteBytes(streamWriter =>
            {
                writer.Write(header, streamWriter);
                streamWriter.WriteUnsignedInt(0);
            });

            using var streamReader = m_container.Resolve<StreamReaderFactory>()(new MemoryStream(bytes), false);
            // The reader returns an equal header and leaves the position right after it, at the
            // writer's header size.
            Assert.Equal(header, m_container.Resolve<IBoxHeaderReader>().Read(streamReader.Value));
            Assert.Equal(writer.SupportedHeaderSize, streamReader.Value.Position);
        }
    }

    [Fact]
    public void AnAudioSampleEntryGivenOnlyItsDataReferenceWritesA48KHzRate()
    {
        // The entry is built with only its data reference index, 1.
        var bytes = WriteBytes(streamWriter => new AudioSampleEntryWriter().Write(new AudioSampleEntry(1), streamWriter));

        // The rate is the entry's last field, in 16.16 fixed point.
        Assert.Equal(28, bytes.Length);
        // The top 16 bits of the 32-bit value at byte 24 are the integer part of the rate: 48000.
        Assert.Equal(48000u, System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(bytes.AsSpan(24)) >> 16);
    }

    /// <summary>
    /// The writer's using block ends before ToArray, so the bytes are read only after the writer
    /// has been disposed.
    /// </summary>
    private byte[] WriteBytes(Action<IStreamWriter> write)
    {
        using var stream = new MemoryStream();
        using (var owned = m_container.Resolve<StreamWriterFactory>()(stream, false))
        {
            write(owned.Value);
        }

        return stream.ToArray();
    }

    /// <summary>
    /// Reads the box layout and disposes the file before the metadata writer opens the path itself,
    /// so the reader's handle is released first.
    /// </summary>
    private void WriteMetadata(IReadOnlyDictionary<string, string> metadata)
    {
        IReadOnlyBoxMetadataCollection rootBoxes;
        using (var mp4File = m_reader.ReadFromFile(m_videoPath))
        {
            rootBoxes = mp4File.RootBoxes;
        }

        m_container.Resolve<IQuickTimeMetadataWriter>().WriteMetadata(metadata, m_videoPath, rootBoxes);
    }

    /// <summary>
    /// Extracts the video track and computes the file's duration with the same stream reader; the
    /// test fails if no video track is extracted.
    /// </summary>
    private (Track Track, TimeSpan Duration) ReadVideoTrack(IMp4File mp4File)
    {
        using var streamReader = m_container.Resolve<StreamReaderFactory>()(mp4File.FileStream, false);
        var (extracted, track) = m_container.Resolve<ITrackReader>().TryExtract(mp4File, streamReader.Value, FourCCs.Video);
        Assert.True(extracted);
        return (track, m_container.Resolve<IDurationCalculator>().Calculate(mp4File, streamReader.Value));
    }
}
