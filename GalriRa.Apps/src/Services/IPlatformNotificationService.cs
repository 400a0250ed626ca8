/*
 * Posts and cancels built notifications by integer id and manages notification channels;
 * RegisterChannel overwrites by default.
 */
using GalriRa.Apps.Notifications;
using GalriRa.UI.Notifications;

namespace GalriRa.Apps.Services
{
    public interface IPlatformNotificationService
    {
        void Post(int notificationId, IPlatformNotification notification);

        void Cancel(int notificationId);

        void CancelAll();

        void RegisterChannel(NotificationChannel channel, bool overwrite = true);

        void UnregisterChannel(string channelId);
    }
}
