// Stand-in for CommunityToolkit.Maui's Toast, IToast and ToastDuration (package not served): with
// no platform to draw a toast, Show writes its text to standard output. Only the members the
// program uses.
namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration
    {
        Short,
        Long
    }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast : IToast
    {
        private string Text { get; init; } = string.Empty;

        /// <summary>
        /// The duration and text size have no meaning for a line of standard output.
        /// </summary>
        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast { Text = message };

        public Task Show(CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            Console.WriteLine($"[toast] {Text}");
            return Task.CompletedTask;
        }
    }
}
