using Qualefen.Logging;

namespace GalriRa.Apps {
    /// <summary>
    /// Tracked events constants for AppCenter
    /// </summary>
    [TrackedEvents]
    public static class TrackedEvents
    {
        /// <summary>
        /// For tracking whenever we load the video to extract information required by v5 recordings.   Size of file may be relevant.
        /// </summary>
        public const string LoadingVideoInfo = "Loaded video info";
        /// <summary>
        /// For tracking data migrations, useful for seeing how many people upgrade/migrate their data when updating, or how many fail etc.
        /// </summary>
        public const string Migration = "Migrating";
        /// <summary>
        /// For tracking analysis from an outing that is selected by the user or restored from a saved state.
        /// </summary>
        public const string SelectedOuting = "User Selected Outing";
        /// <summary>
        /// For tracking when app settings are updated by the user.
        /// </summary>
        public const string SettingUpdated = "Setting updated";
        /// <summary>
        /// For tracking when the user denies a permission.
        /// </summary>
        public const string UserDeniedPermission = "User denied permission";
        /// <summary>
        /// For tracking when the user grants required permissions.
        /// </summary>
        public const string UserGrantedPermission = "User granted permission";
        /// <summary>
        /// For tracking whenever user requests permissions without first requesting it from the system.
        /// </summary>
        public const string UserRequestedPermission = "User requested permission";
        /// <summary>
        /// For tracking when trimming caches for exceeding storage quotas due to old files and caches.
        /// </summary>
        public const string MemoryTrimGCStarted = "Memory Trim GC Started";
        /// <summary>
        /// For tracking when user imports a recording in v4 (legacy) format.
        /// </summary>
        public const string ImportedV4Recording = "Imported v4 recording";
        /// <summary>
        /// For tracking when user imports a recording in v5 (non-legacy) format.
        /// </summary>
        public const string ImportedV5Recording = "Imported v5 recording";
    }
}
