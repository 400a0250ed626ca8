/*
 * Defines keys that name application secrets.
 */
namespace GalriRa.Apps.Settings
{
    public static class AppSecretKeys
    {
        /// <summary>
        /// nameof makes the constant's value equal to its own identifier text.
        /// </summary>
        public const string AppCenter = nameof(AppCenter);
    }
}
