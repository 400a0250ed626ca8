using System;
using GalriRa.UI.Notifications;

namespace GalriRa.Apps.Notifications
{
    /// <summary>
    /// Fluent builder, so every setter returns the builder for chaining. Build produces the
    /// platform notification.
    /// </summary>
    public interface INotificationBuilder
    {
        IPlatformNotification Build();

        /// <summary>
        /// Automatically cancel the notification when the user taps it.
        /// </summary>
        INotificationBuilder SetAutoCancel(bool cancel);
        
        /// <summary>
        /// Extends a Notification with a big image to be displayed when the notification is expanded.
        /// </summary>
        INotificationBuilder SetBigPictureStyle(string bigPictureFile);
        
        /// <summary>
        /// Extends a Notification with a big block of text or multiline text.
        /// </summary>
        INotificationBuilder SetBigTextStyle(string longText);
        
        INotificationBuilder SetCategory(NotificationCategory category);

        /// <summary>
        /// Set the time that the event occurred.
        /// </summary>
        INotificationBuilder SetEventTime(DateTimeOffset time);

        /// <summary>
        /// Groups related notifications. SetGroupSummary relies on this being set first.
        /// </summary>
        INotificationBuilder SetGroup(string groupId);

        /// <summary>
        /// Flag this notification as the summary for a group.  Group needs to have been set.
        /// </summary>
        INotificationBuilder SetGroupSummary(bool isSummary);

        INotificationBuilder SetLargeIcon(string file);

        INotificationBuilder SetOngoing(bool ongoing);

        /// <summary>
        /// Max and progress are in the same units. Indeterminate ignores both values.
        /// </summary>
        INotificationBuilder SetProgress(int max, int progress, bool indeterminate);

        INotificationBuilder SetSmallIcon(string file);

        INotificationBuilder SetSubText(string subText);

        INotificationBuilder SetText(string text);

        /// <summary>
        /// Set a time by which the notification will be automatically cancelled if it is not cancelled beforehand.
        /// </summary>
        INotificationBuilder SetTimeout(TimeSpan duration);

        INotificationBuilder SetTitle(string title);
    }

    /// <summary>
    /// Each builder is bound to one channel, which must be registered before posting.
    /// </summary>
    public delegate INotificationBuilder NotificationBuilderFactory(NotificationChannel channel);

    /// <summary>
    /// A notification built for the platform, ready to post through IPlatformNotificationService.
    /// </summary>
    public interface IPlatformNotification
    {
    }
}
