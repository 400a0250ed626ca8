/*
 * Runs the Linux head as a dotnet process whose home folder and XDG data and cache folders point
 * into a new temporary folder. It feeds the process a command script on standard input and returns
 * everything the process printed. Other test classes hold an instance to share this. Dispose
 * removes the folder, so each instance starts with no stored data; the class's own test checks the
 * licence screen shown on first start.
 */
using System.Diagnostics;
using System.IO;

namespace GalriRa.Apex.Tests.Linux;

/// <summary>
/// The Linux head started as a process on a fresh data folder, driven through its input stand-in.
/// </summary>
public sealed class HeadTests : IDisposable
{
    private readonly string m_home = Directory.CreateTempSubdirectory("apex-head-").FullName;

    /// <summary>The program's data folder under the fresh home.</summary>
    internal string DataFolder => Path.Combine(m_home, "data", "GalriRa.Apex");

    public void Dispose() => Directory.Delete(m_home, true);

    [Fact]
    public void FirstStartShowsTheLicenceAndAcceptingItShowsTheWorkspace()
    {
        var output = Run("click Accept\n");

        // The head echoes each command as a "> " line, so the text before the Accept echo is the
        // licence screen.
        var accepted = output.IndexOf("> click Accept", StringComparison.Ordinal);
        Assert.True(accepted > 0, output);
        Assert.Contains("Button: Accept", output[..accepted]);
        var workspace = output[accepted..];
        Assert.Contains("Menu: File", workspace);
        Assert.Contains("Open Outing", workspace);
        Assert.DoesNotContain("Button: Accept", workspace);
    }

    internal string Run(string input, params string[] arguments)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(HeadPath());
        foreach (var argument in arguments)
            start.ArgumentList.Add(argument);
        start.Environment["HOME"] = m_home;
        start.Environment["XDG_DATA_HOME"] = Path.Combine(m_home, "data");
        start.Environment["XDG_CACHE_HOME"] = Path.Combine(m_home, "cache");

        using var head = Process.Start(start)!;
        // Both output streams are read asynchronously before any input is written, so a full pipe
        // cannot stall the head.
        var output = head.StandardOutput.ReadToEndAsync();
        var errors = head.StandardError.ReadToEndAsync();
        head.StandardInput.Write(input);
        // Closing input ends the script. If the head is still running after two minutes it is
        // killed, and a nonzero exit code fails the test with both outputs shown.
        head.StandardInput.Close();
        if (!head.WaitForExit(TimeSpan.FromMinutes(2)))
            head.Kill(true);
        Assert.True(head.ExitCode == 0, $"{output.Result}\n{errors.Result}");
        return output.Result;
    }

    /// <summary>
    /// The head's build beside this test assembly's: linux/GalriRa.Apex.Linux/bin/{configuration}/net10.0.
    /// </summary>
    private static string HeadPath()
    {
        // TrimEnd makes Name the framework folder. The loop walks up to the folder holding the
        // solution, and the path reuses this output's configuration and framework names: for
        // example, bin/Debug/net10.0 here gives GalriRa.Apex.Linux/bin/Debug/net10.0.
        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = output;
        while (!File.Exists(Path.Combine(root.FullName, "GalriRa.Apex.sln")))
            root = root.Parent!;
        return Path.Combine(root.FullName, "linux", "GalriRa.Apex.Linux", "bin", output.Parent!.Name, output.Name, "GalriRa.Apex.Linux.dll");
    }
}
