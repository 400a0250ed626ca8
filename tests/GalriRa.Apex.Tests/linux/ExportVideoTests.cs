using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using GalriRa.Apex.Tests.Mp4;

namespace GalriRa.Apex.Tests.Linux;

/// <summary>
/// Export > Export Video through the Linux head on the sample recording (64x48 at 10 fps, three
/// 10 s laps from 5 s on; the first is the analysis range at the start).
/// </summary>
public sealed class ExportVideoTests : IDisposable
{
    private readonly HeadTests m_head = new();
    private readonly string m_folder = Directory.CreateTempSubdirectory("apex-export-").FullName;

    public void Dispose()
    {
        m_head.Dispose();
        Directory.Delete(m_folder, true);
    }

    [Fact]
    public void ExportVideoOpensOneWindowWithTheSelectedLapAndLayoutAndPausesPlayback()
    {
        var screens = Run("click 00:15 - 00:24", "click WorkspacePage_Overlay_CyclicButton", "click ▶",
            "menu Export/Export Video", "menu Export/Export Video");

        Assert.Contains("Button: ⏸", screens[2]);
        var export = screens[3][screens[3].IndexOf("Window: Export Video (active)", StringComparison.Ordinal)..];
        Assert.Contains("RadioButton: Selected laps (checked)", export);
        Assert.Contains("Label: Lap 2\n", export);
        Assert.Contains("RadioButton: Timing (checked)", export);
        Assert.Contains("Button: ▶", screens[3]);
        Assert.Equal(Time(screens[3]), Time(screens[4]));
        // Asked again from the workspace's menu, the open window comes back to the front.
        Assert.Single(Regex.Matches(screens[4], "Window: Export Video"));
        Assert.Contains("Window: Export Video (active)", screens[4]);
    }

    [Fact]
    public void TheClipRegionAndLayoutChosenAreExportedWithOverlaysThatFollowTheTelemetry()
    {
        var output = Path.Combine(m_folder, "out", "laps.mp4");
        Directory.CreateDirectory(Path.GetDirectoryName(output)!);
        var screens = Run("menu Export/Export Video", "click Fastest lap", "click Entire outing", "click Selected laps",
            "click 2", "click Sport", "click Track", "click Export", output, "click Open Folder", "click Close");

        Assert.Contains("Label: Lap 1\n  Label: Duration\n  Label: 00:09\n", screens[1]);
        Assert.Contains("Label: Entire outing\n  Label: Duration\n  Label: 00:40\n", screens[2]);
        Assert.True(Size(screens[2]) > 3 * Size(screens[1]));
        Assert.Contains("Label: Laps 1 - 2\n  Label: Duration\n  Label: 00:19\n", screens[4]);
        Assert.Contains("Label: Overlay\n  Label: Sport\n", screens[5]);
        Assert.Contains("Label: Overlay\n  Label: Track\n", screens[6]);
        Assert.Contains("Save dialog: ", screens[7]);
        Assert.Contains("Label: The video has been exported.", screens[8]);
        Assert.StartsWith($"click Open Folder\nFolder: {Path.GetDirectoryName(output)}\n", screens[9]);
        Assert.DoesNotContain("Window: Export Video", screens[10]);

        // Laps 1 and 2 run from 5 s to 25 s of the recording.
        Assert.InRange(Duration(output), 19.8, 20.2);
        var recording = Path.Combine(m_folder, "recording.mp4");
        // 1 s and 3.5 s into the lap the car is at different speeds; 11 s is 1 s into the next lap.
        byte[][] exported = [Frame(output, 1), Frame(output, 3.5), Frame(output, 11)];
        byte[][] source = [Frame(recording, 6), Frame(recording, 8.5), Frame(recording, 16)];
        var overlaid = Enumerable.Range(0, exported[0].Length / 3).Where(p => Enumerable.Range(0, 3).Any(i => Differs(exported[i], source[i], p))).ToList();
        Assert.True(overlaid.Count > 100, $"{overlaid.Count} pixels overlaid");
        // Where the video is the same at both times, the overlays change with the telemetry only.
        int Changed(int a, int b) => overlaid.Count(p => !Differs(source[a], source[b], p) && Differs(exported[a], exported[b], p));
        Assert.True(Changed(0, 1) > 10, $"{Changed(0, 1)} pixels changed");
        // The lap time and speed readouts are drawn at full height; their digits may differ by a few pixels between the laps.
        Assert.True(Changed(0, 2) < 10, $"{Changed(0, 2)} pixels changed");
    }

    [Fact]
    public void CancelAsksFirstAndYesStopsTheRunAndKeepsTheFile()
    {
        // The encoder waits on a named pipe that nothing reads, so the run stays under way.
        var output = Path.Combine(m_folder, "pipe.mp4");
        Process.Start("mkfifo", [output]).WaitForExit();
        var screens = Run("menu Export/Export Video", "click Export", output, "click Cancel", "No", "click Cancel", "Yes");

        Assert.Matches(@"Label: Exporting\n  Label: \d+\n  Label: (\d\d:\d\d:\d\d remaining|Calculating time remaining\.\.\.)\n  Button: Cancel", screens[2]);
        Assert.Contains("Alert: Cancel export: Do you want to cancel the export? (Yes/No)", screens[3]);
        Assert.Contains("Label: Exporting", screens[4]);
        Assert.DoesNotContain("Label: Exporting", screens[6]);
        Assert.DoesNotContain("exported", screens[6]);
        Assert.Contains("Button: Export\n", screens[6]);
        Assert.True(File.Exists(output));
    }

    [Fact]
    public void AFolderThatCannotBeWrittenAFullDriveAndAnEmptyClipEndInAnError()
    {
        var locked = Directory.CreateDirectory(Path.Combine(m_folder, "locked")).FullName;
        File.SetUnixFileMode(locked, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        // The superuser writes past the mode; an immutable folder stops it too.
        if (Environment.UserName == "root")
            Process.Start("chattr", ["+i", locked]).WaitForExit();
        string[] screens;
        try
        {
            screens = Run("menu Export/Export Video", "click Export", Path.Combine(locked, "a.mp4"), "click Error_Close_Button",
                "click Export", "/proc/a.mp4", "click Error_Close_Button",
                "click 1", "click Export", Path.Combine(m_folder, "empty.mp4"), "click Error_Close_Button");
        }
        finally
        {
            if (Environment.UserName == "root")
                Process.Start("chattr", ["-i", locked]).WaitForExit();
        }

        Assert.Contains("Popup:\n    Label: Error\n", screens[2]);
        Assert.Empty(Directory.GetFiles(locked));
        Assert.Contains("Popup:\n    Label: Not enough space\n", screens[5]);
        Assert.Contains("Label: Estimated file size\n  Label: 0 b\n", screens[7]);
        Assert.Contains("Popup:\n    Label: Error\n", screens[9]);
        Assert.False(File.Exists(Path.Combine(m_folder, "empty.mp4")));
        Assert.Contains("Button: Export\n", screens[10]);
    }

    /// <summary>
    /// The screens shown after each of the commands, run on the workspace with the recording open.
    /// </summary>
    private string[] Run(params string[] commands)
    {
        var recording = Path.Combine(m_folder, "recording.mp4");
        SampleRecording.Write(recording);
        var output = m_head.Run($"click Accept\nwait 5\n{string.Join("\n", commands)}\n", "-f", recording);
        return output.Split("\n> ").SkipWhile(s => !s.StartsWith("wait 5")).Skip(1).Take(commands.Length).ToArray();
    }

    private static string Time(string screen) => Regex.Match(screen, @"Label: \d\d:\d\d\.\d\d").Value;

    private static double Size(string screen) =>
        double.Parse(Regex.Match(screen, @"Estimated file size\n  Label: ([\d.]+) KB").Groups[1].Value, CultureInfo.InvariantCulture);

    private static bool Differs(byte[] a, byte[] b, int pixel) =>
        Enumerable.Range(pixel * 3, 3).Max(i => Math.Abs(a[i] - b[i])) > 48;

    /// <summary>
    /// The RGB pixels of the frame at the given time.
    /// </summary>
    private static byte[] Frame(string video, double seconds)
    {
        using var ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
            ["-v", "error", "-ss", seconds.ToString(CultureInfo.InvariantCulture), "-i", video, "-frames:v", "1", "-f", "rawvideo", "-pix_fmt", "rgb24", "-"])
            { RedirectStandardOutput = true })!;
        using var pixels = new MemoryStream();
        ffmpeg.StandardOutput.BaseStream.CopyTo(pixels);
        ffmpeg.WaitForExit();
        return pixels.ToArray();
    }

    private static double Duration(string video)
    {
        using var ffprobe = Process.Start(new ProcessStartInfo("ffprobe", ["-v", "error", "-show_entries", "format=duration", "-of", "csv=p=0", video])
            { RedirectStandardOutput = true })!;
        var text = ffprobe.StandardOutput.ReadToEnd();
        ffprobe.WaitForExit();
        return double.Parse(text, CultureInfo.InvariantCulture);
    }
}
