namespace GalriRa.UI.Notifications
{
    /// <summary>
    /// Defines the category of a local notification
    /// </summary>
    public enum NotificationCategory
    {
        Error,
        Progress,
        Status,
        Promo,
        /// <summary>
        /// Spelled as declared here; renaming a member breaks existing callers.
        /// </summary>
        Recomendation,
        Service,
        Social
    }
}
