/*
 * Importance levels a notification can carry, including None.
 */
namespace GalriRa.UI.Notifications
{
    public enum NotificationImportance
    {
        Default,
        Urgent,
        High,
        Medium,
        Low,
        None
    }
}
