namespace GalriRa.Apps.Services
{
    /// <summary>
    /// Permission result status
    /// </summary>
    public enum PermissionStatus
    {
        /// <summary>
        /// Unknown permission. This is the default result.
        /// </summary>
        Unknown,
        /// <summary>
        /// User has denied the app to access the permission.
        /// </summary>
        Denied,
        /// <summary>
        /// User has granted the app to access the permission.
        /// </summary>
        Granted,
        /// <summary>
        /// User has denied the app to access the permission and don't want to be prompted next time. (iOS only)
        /// </summary>
        Restricted,
        /// <summary>
        /// The permission is not declared in the native platform manifest (AndroidManifest.xml or Info.plist) (iOS only)
        /// </summary>
        Disabled
    }
}
