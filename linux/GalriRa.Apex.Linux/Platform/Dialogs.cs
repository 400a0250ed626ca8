// Stand-ins for the platform's file picker, browser and app info, which throw on plain net10.0:
// the file picker prints its prompt and takes the next input line as the chosen path, the alert
// likewise takes the button pressed, the browser prints the address it was asked to open, and the
// app info describes the head's assembly.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace GalriRa.Apex.Linux.Platform;

public class TerminalFilePicker : IFilePicker
{
    public async Task<FileResult?> PickAsync(PickOptions? options = null)
    {
        var path = await Terminal.PromptAsync($"File dialog: {options?.PickerTitle ?? "Open"} (path)");
        return path is null ? null : new FileResult(Path.GetFullPath(path));
    }

    public async Task<IEnumerable<FileResult?>> PickMultipleAsync(PickOptions? options = null)
    {
        var result = await PickAsync(options);
        return result is null ? [] : [result];
    }
}

public class TerminalBrowser : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        Terminal.WriteLine($"Browser: {uri}");
        return Task.FromResult(true);
    }
}

/// <summary>
/// The platform's alert (Page.DisplayAlert), which MAUI takes from this keyed service on plain
/// net10.0: it prints the title, message and buttons and takes the next line as the button pressed.
/// </summary>
public static class TerminalAlert
{
    public const string ServiceKey = "Microsoft.Maui.Controls.DisplayAlert";

    public static async Task<bool> ShowAsync(Page page, Microsoft.Maui.Controls.Internals.AlertArguments arguments)
    {
        var answer = await Terminal.PromptAsync($"Alert: {arguments.Title}: {arguments.Message} ({arguments.Accept}/{arguments.Cancel})");
        return string.Equals(answer, arguments.Accept, StringComparison.OrdinalIgnoreCase);
    }
}

public class HeadAppInfo : IAppInfo
{
    private static readonly AssemblyName s_name = Assembly.GetEntryAssembly()!.GetName();

    public string PackageName => s_name.Name!;

    public string Name => "GalriRa Apex";

    public string VersionString => Version.ToString();

    public Version Version => s_name.Version!;

    public string BuildString => Version.Build.ToString();

    public void ShowSettingsUI() => Terminal.WriteLine("Settings: no settings screen on this platform");

    public AppTheme RequestedTheme => AppTheme.Light;

    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;

    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}
