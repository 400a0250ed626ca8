// Stand-in for the platform's screen and dialogs: the display and the prompts of the Linux head
// write to standard output, and a prompt (a file dialog) takes the next line of standard input as
// its answer, an empty line meaning the dialog was dismissed.
namespace GalriRa.Apex.Linux.Platform;

public static class Terminal
{
    private static readonly object s_lock = new();
    private static TaskCompletionSource<string?>? s_prompt;

    public static bool HasPendingPrompt => s_prompt is not null;

    public static void WriteLine(string text)
    {
        lock (s_lock)
            Console.Out.WriteLine(text);
    }

    public static Task<string?> PromptAsync(string prompt)
    {
        var source = new TaskCompletionSource<string?>(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (s_lock)
        {
            Console.Out.WriteLine($"{prompt}: ");
            s_prompt = source;
        }
        return source.Task;
    }

    public static void Answer(string? line)
    {
        TaskCompletionSource<string?>? source;
        lock (s_lock)
        {
            source = s_prompt;
            s_prompt = null;
        }
        source?.TrySetResult(string.IsNullOrWhiteSpace(line) ? null : line.Trim());
    }
}
