using GalriRa.Apps.Services;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Loosely types <see cref="IAppSetting{T}"/>
    /// </summary>
    /// <remarks>For internal use ...</remarks>
    public interface IAppSetting
    {
        /// <summary>
        /// Reset the current value to the defined default value
        /// </summary>
        void ResetToDefault();
    }
}
