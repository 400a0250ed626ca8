using Qualefen.Logging;
using System;
using System.Collections.Generic;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Provides efficient access to the type of value required for a given setting
    /// </summary>
    public interface ISettingValueTypeRepository
    {
        /// <summary>
        /// Registers a setting's value type and default; experimental settings are listed in
        /// ExperimentalSettings.
        /// </summary>
        void Register(string settingTag, Type type, object defaultValue, bool isExperimental = false);

        /// <summary>
        /// Registers the settings a type declares.
        /// </summary>
        void Register(Type type);

        (bool success, Type type, object defaultValue) TryGet(string settingTag);

        /// <summary>
        /// Tags of settings registered as experimental.
        /// </summary>
        IEnumerable<string> ExperimentalSettings { get; }
    }
}
