/*
 * Notification surface for the user: fire-and-forget messages, awaitable alerts, a confirmation
 * whose Task yields a bool, and a loading indicator returned as an ILoadingContext; the optional
 * texts default to null.
 */
using GalriRa.UI.Abstraction.Contexts;
using System.Threading.Tasks;

namespace GalriRa.UI.Abstraction.Services
{
    public interface INotificationService
    {
        void Notify(string message);

        void Notify(string title, string message);

        Task NotifyAsync(string title, string message, string confirmText = null);

        Task<bool> ConfirmAsync(string message, string title = null, string confirmText = null, string cancelText = null);

        ILoadingContext ShowLoading(string message);
    }
}
