/*
 * Drives the Linux head on a sample recording written for each run, and checks lap selection,
 * playback, the slider, mute and overlay layouts from the screen text printed after each command.
 * RunWith writes the recording, accepts the licence, waits five seconds, and then returns one
 * screen per command. The helpers pull the cursor time and the overlay draw count out of a screen.
 */
using System.IO;
using System.Text.RegularExpressions;
using GalriRa.Apex.Tests.Mp4;

namespace GalriRa.Apex.Tests.Linux;

/// <summary>
/// Laps, playback and overlays in the workspace, through the Linux head on the sample recording
/// (three 10 s laps from 5 s on; the fastest, the first, is the analysis range at the start).
/// </summary>
public sealed class LapsPlaybackOverlaysTests : IDisposable
{
    private readonly HeadTests m_head = new();
    private readonly string m_folder = Directory.CreateTempSubdirectory("apex-laps-").FullName;

    public void Dispose()
    {
        m_head.Dispose();
        Directory.Delete(m_folder, true);
    }

    [Fact]
    public void TappingALapMakesItTheAnalysisRangeAndTappingItAgainRestoresTheOuting()
    {
        // Lap 2 spans 15 s to 25 s of the recording, so selecting it narrows the slider to 15000
        // to 25000 ms and resets the time label to zero; the second tap restores the full range of
        // 0 to 40000.
        var screens = Run("click 00:15 - 00:24", "click 00:15 - 00:24");

        Assert.Contains("- ✓ | 2 ", screens[0]);
        Assert.Contains("PlaybackSlider: 15000 (15000 - 25000)", screens[0]);
        Assert.Contains("Label: 00:00.00", screens[0]);
        Assert.DoesNotContain("✓ |", screens[1]);
        Assert.Contains("PlaybackSlider: 0 (0 - 40000)", screens[1]);
    }

    [Fact]
    public void PlayMovesTheCursorWithTheTimeAndOverlaysAndPauseStopsIt()
    {
        var screens = Run("show", "click ▶", "click ⏸", "wait 1");

        // The stand-in player's time drives the cursor: the slider shows the video's position.
        Assert.Contains("Button: ⏸", screens[1]);
        Assert.Contains("of 00:40.00, Playing", screens[1]);
        // The video position is parsed as minutes, seconds and hundredths, and the slider value in
        // milliseconds must lie within 200 ms of it.
        var video = TimeSpan.ParseExact(Regex.Match(screens[1], @"Video: (\S+)").Groups[1].Value, @"mm\:ss\.ff", null);
        Assert.InRange(int.Parse(Regex.Match(screens[1], @"PlaybackSlider: (\d+)").Groups[1].Value) - video.TotalMilliseconds, -200, 200);
        Assert.DoesNotContain("Label: 00:00.00", screens[1]);
        // The overlay's draw count must grow while the recording plays.
        Assert.True(Drawn(screens[1]) > Drawn(screens[0]), screens[1]);
        Assert.Contains("Button: ▶", screens[2]);
        // The cursor time is the same just after pausing and one second later, which shows that
        // pause stopped it.
        Assert.Equal(Time(screens[2]), Time(screens[3]));
    }

    [Fact]
    public void TheSliderMovesTheCursorAndTheOverlaysFollow()
    {
        var screens = Run("show", "type WorkspacePage_Scrubber_PlaybackSlider 8000");

        // 8000 ms lies in the first lap's range of 5000 to 15000 ms, so the lap time reads 3 s and
        // the video moves to 8 s.
        Assert.Contains("PlaybackSlider: 8000 (5000 - 15000)", screens[1]);
        Assert.Contains("Label: 00:03.00", screens[1]);
        Assert.Contains("Video: 00:08.00 of 00:40.00, Paused", screens[1]);
        Assert.True(Drawn(screens[1]) > Drawn(screens[0]), screens[1]);
    }

    [Fact]
    public void MuteToggles()
    {
        var screens = Run("click 🔈", "click 🔇");

        Assert.Contains("Button: 🔇", screens[0]);
        Assert.Contains("Button: 🔈", screens[1]);
    }

    [Theory]
    [InlineData("Velrator")]
    [InlineData("Evtenix")]
    public void TheOverlayButtonCyclesTheLayoutsWithTheMakesOverlays(string make)
    {
        var screens = RunWith(make, "show", "click WorkspacePage_Overlay_CyclicButton", "click WorkspacePage_Overlay_CyclicButton", "click WorkspacePage_Overlay_CyclicButton");

        // A circuit outing starts with the track layout.
        string[] layouts = ["Track", "Timing", "None", "Sport"];
        // The expected top overlay for each layout, with null for None, where no overlays are
        // drawn; the first screen is the one shown before any click.
        string?[] tops = ["tracktop", "timingtop", null, "sporttop"];
        for (var i = 0; i < layouts.Length; i++)
        {
            Assert.Contains($"Button: {layouts[i]}\n", screens[i]);
            if (tops[i] is null)
                Assert.Contains("Overlays: 0", screens[i]);
            else
                Assert.Matches($@"- com\.qualefen\.overlay\.gm\.{tops[i]}: {make} renderer, drawn [1-9]", screens[i]);
        }
    }

    private string[] Run(params string[] commands) => RunWith("Velrator", commands);

    /// <summary>
    /// The screens shown after each of the commands, run on the workspace with the recording open.
    /// </summary>
    private string[] RunWith(string make, params string[] commands)
    {
        var recording = Path.Combine(m_folder, "recording.mp4");
        SampleRecording.Write(recording, vehicleMake: make);
        var output = m_head.Run($"click Accept\nwait 5\n{string.Join("\n", commands)}\n", "-f", recording);
        // Splitting on "\n> " gives one chunk per command echo; SkipWhile and Skip(1) drop every
        // screen up to and including the one for wait 5, leaving one screen per command.
        return output.Split("\n> ").SkipWhile(s => !s.StartsWith("wait 5")).Skip(1).Take(commands.Length).ToArray();
    }

    /// <summary>
    /// Takes the draw count from the first renderer line whose overlay id ends in "top".
    /// </summary>
    private static int Drawn(string screen) => int.Parse(Regex.Match(screen, @"top: \w+ renderer, drawn (\d+)").Groups[1].Value);

    private static string Time(string screen) => Regex.Match(screen, @"Label: \d\d:\d\d\.\d\d").Value;
}
