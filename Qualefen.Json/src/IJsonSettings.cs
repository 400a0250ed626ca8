namespace Qualefen.Json
{
    /// <summary>
    /// Defines default Newtonsoft settings.
    /// </summary>
    public interface IJsonSettings
    {
        /// <summary>
        /// Ignores missing fields when deserializing JSON.
        /// The first call has an effect; subsequent calls have no effect.
        /// </summary>
        void IgnoreMissingFields();
    }
}
