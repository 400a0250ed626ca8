using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using GalriRa.Apex.Tests.Mp4;

namespace GalriRa.Apex.Tests.Linux;

/// <summary>
/// Opening and closing a recording through the Linux head: at the start (-f), File > Open Outing,
/// a drop, refused files and File > Close Outing, on the sample recording ("Morning Drive", three
/// laps of equal time, so each is marked fastest).
/// </summary>
public sealed class OpenCloseOutingTests : IDisposable
{
    private readonly HeadTests m_head = new();
    private readonly string m_folder = Directory.CreateTempSubdirectory("apex-open-").FullName;

    public void Dispose()
    {
        m_head.Dispose();
        Directory.Delete(m_folder, true);
    }

    [Fact]
    public void TheRecordingOnTheCommandLineIsImportedWithAGeneratedTrackAndTheNextStartUsesTheStoredOuting()
    {
        var recording = Recording("recording.mp4");

        var first = Screens("", "-f", recording)[0];
        AssertOpen(first, "Morning Drive", 3);
        // The outing had no track: one is generated from the fastest lap, stored, and the laps are
        // recomputed against it.
        var log = Path.Combine(m_head.DataFolder, "logs", "app.log");
        Assert.Matches(@"Calculation Mode: Track\n.*with mode Track\? True", File.ReadAllText(log));
        var stored = Directory.GetFiles(Path.Combine(m_head.DataFolder, ".local", "Documents"), "*", SearchOption.AllDirectories)
            .ToDictionary(f => f, File.GetLastWriteTimeUtc);
        Assert.NotEmpty(stored);

        // The licence is accepted already.
        AssertOpen(m_head.Run("show\n", "-f", recording).Split("\n> ")[1], "Morning Drive", 3);
        // The stored outing and its track are used: nothing is imported or generated again.
        Assert.All(stored, f => Assert.Equal(f.Value, File.GetLastWriteTimeUtc(f.Key)));
        Assert.Single(Regex.Matches(File.ReadAllText(log), "Calculation Mode: Track"));
    }

    [Fact]
    public void OpenOutingLoadsTheChosenFileAndCancellingTheDialogKeepsTheWorkspace()
    {
        var screens = Screens($"menu File/Open Outing\n{Recording("recording.mp4")}\nmenu File/Open Outing\n\n");

        Assert.Contains("Open an outing to start", screens[0]);
        Assert.Contains("File dialog: Open (path):", screens[1]);
        AssertOpen(screens[2], "Morning Drive", 3);
        AssertOpen(screens[4], "Morning Drive", 3);
    }

    [Fact]
    public void ADroppedRecordingIsLoaded()
    {
        var other = Recording("other.mp4", timestamp: new DateTimeOffset(2024, 6, 1, 15, 30, 0, TimeSpan.Zero), laps: 2);

        var screens = Screens($"drop {other}\n", "-f", Recording("recording.mp4"));

        AssertOpen(screens[1], "Afternoon Drive", 2);
    }

    [Fact]
    public void AFileWithoutTelemetryOrFromAnUnsupportedSourceIsRefusedAndTheOutingStays()
    {
        var plain = Path.Combine(m_folder, "plain.mp4");
        SampleRecording.WriteVideo(plain, TimeSpan.FromSeconds(2));
        var unsupported = Recording("unsupported.mp4", sourceTag: "com.qualefen.outing.source.other");

        var screens = Screens($"drop {plain}\nclick Close\ndrop {unsupported}\nclick Close\n", "-f", Recording("recording.mp4"));

        Assert.Contains("Popup:\n    Label: Cannot load outing\n    Label: The recording in this file could not be read.", screens[1]);
        Assert.Contains("Popup:\n    Label: Cannot load outing\n    Label: This recording was made by a source that is not supported.", screens[3]);
        AssertOpen(screens[4], "Morning Drive", 3);
    }

    [Fact]
    public void TheLoadingDialogShowsWhileTheFileLoadsAndGoesAfterwards()
    {
        // A pipe holds the load until its other end is opened, well after the drop is shown.
        var pipe = Path.Combine(m_folder, "pipe.mp4");
        Process.Start("mkfifo", [pipe]).WaitForExit();
        var writer = Task.Run(() =>
        {
            Thread.Sleep(TimeSpan.FromSeconds(20));
            new FileStream(pipe, FileMode.Open, FileAccess.Write).Dispose();
        });

        var screens = Screens($"drop {pipe}\nwait 20\n");
        if (!writer.IsCompleted)
            File.OpenRead(pipe).Dispose();

        Assert.Contains("Popup:\n    Label: Loading", screens[1]);
        Assert.Contains("Popup:\n    Label: Cannot load outing", screens[2]);
        Assert.DoesNotContain("Loading", screens[2]);
    }

    [Fact]
    public void CloseOutingGoesBackToNoOutingAndIsThenDisabled()
    {
        var screens = Screens("menu File/Close Outing\nmenu File/Close Outing\n", "-f", Recording("recording.mp4"));

        Assert.Contains("Window: GalriRa Apex", screens[1]);
        Assert.Contains("Label: Open an outing to start", screens[1]);
        Assert.Contains("Close Outing (disabled)", screens[1]);
        Assert.Contains("File/Close Outing is disabled", screens[2]);
    }

    private string Recording(string name, string sourceTag = SampleRecording.SupportedSourceTag, int laps = 3, DateTimeOffset? timestamp = null)
    {
        var path = Path.Combine(m_folder, name);
        SampleRecording.Write(path, sourceTag, laps: laps, timestamp: timestamp);
        return path;
    }

    /// <summary>
    /// The screens shown after accepting the licence and after each command.
    /// </summary>
    private string[] Screens(string commands, params string[] arguments) =>
        m_head.Run($"click Accept\n{commands}", arguments).Split("\n> ").Skip(1).ToArray();

    private static void AssertOpen(string screen, string outing, int laps)
    {
        Assert.Contains($"Window: {outing} - GalriRa Apex", screen);
        Assert.Contains($"Label: {outing}\n", screen);
        Assert.Contains($"List: {laps} items", screen);
        Assert.Equal(laps, Regex.Matches(screen, @"- (✓ \| )?\d ★").Count);
        Assert.Contains("Close Outing\n", screen);
        Assert.DoesNotContain("Popup:", screen);
        Assert.DoesNotContain("realising an item failed", screen);
    }
}
