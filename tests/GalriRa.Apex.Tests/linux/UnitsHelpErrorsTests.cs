using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GalriRa.Apex.Core.Resources;

namespace GalriRa.Apex.Tests.Linux;

/// <summary>
/// Units, help and what the program keeps between starts, through the Linux head started as a
/// process on a fresh data folder. The error popup is OpenCloseOutingTests' refused file.
/// </summary>
public sealed class UnitsHelpErrorsTests : IDisposable
{
    private readonly HeadTests m_head = new();

    public void Dispose() => m_head.Dispose();

    [Fact]
    public void TheUnitsChoiceAndTheAcceptedLicenceAreKeptForTheNextStart()
    {
        var first = m_head.Run("click Accept\nmenu Options/Units/UK\n");
        var chosen = first[first.IndexOf("> menu Options/Units/UK", StringComparison.Ordinal)..];
        Assert.Contains("UK ✓", chosen);
        Assert.DoesNotContain("Metric ✓", chosen);

        var second = m_head.Run("show\n");
        Assert.DoesNotContain("Button: Accept", second);
        Assert.Contains("UK ✓", second);
    }

    [Fact]
    public void KnowledgeBaseOpensItsAddressAndAboutAndExitAreOfferedOnlyOnWindows()
    {
        var output = m_head.Run("click Accept\nmenu Help/Knowledge Base\n");

        Assert.Contains($"Browser: {Uris.KnowledgeBase}", output);
        Assert.DoesNotMatch(@"(?m)^\s+(About|Exit)$", output);
    }

    [Fact]
    public void MigrationsRunAtTheFirstStartOfAVersionAndNotAgain()
    {
        m_head.Run("click Accept\n");
        // The data an earlier version left.
        var preferencesPath = Path.Combine(m_head.DataFolder, "preferences.json");
        var preferences = JsonNode.Parse(File.ReadAllText(preferencesPath))!;
        preferences["LastRunVersion"] = "0.9.0.0";
        File.WriteAllText(preferencesPath, preferences.ToJsonString());

        m_head.Run("show\n");
        m_head.Run("show\n");

        var log = File.ReadAllText(Path.Combine(m_head.DataFolder, "logs", "app.log"));
        Assert.Single(Regex.Matches(log, "DummyMigration triggered"));
    }
}
