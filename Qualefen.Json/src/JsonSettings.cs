using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Qualefen.Json
{
    /// <summary>
    /// Defines default Newtonsoft settings.
    /// </summary>
    public class JsonSettings : IJsonSettings
    {
        private int m_hasIgnored;

        /// <summary>
        /// Ignores missing fields when deserializing JSON.
        /// The first call has an effect; subsequent calls have no effect.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void IgnoreMissingFields()
        {
            // Exchange makes the first caller, even under concurrent calls, the only one that sets
            // the defaults.
            if (Interlocked.Exchange(ref m_hasIgnored, 1) == 0)
            {
                // This replaces DefaultSettings for the whole process, including code outside this
                // library.
                JsonConvert.DefaultSettings = () => new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                };
            }
        }
    }
}
