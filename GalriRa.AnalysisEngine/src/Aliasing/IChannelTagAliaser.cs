using System.Collections.Generic;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing
{
    /// <summary>
    /// Resolves channel tags against what an outing actually contains.
    /// </summary>
    public interface IChannelTagAliaser
    {
        /// <summary>
        /// <para>Gets the channel tag or an alias thereof, depending on what is available in the outing.</para>
        /// <para>If no channel is found, the specified tag is returned anyway.</para>
        /// </summary>
        /// <param name="useCache">Whether the result is looked up in and stored to the alias cache.</param>
        string GetTagOrAlias(string desiredTag, IOuting outing, bool useCache = true);

        /// <summary>
        /// <para>Gets the supplied tag and any aliases thereof that are available in the supplied outing.</para>
        /// </summary>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        IEnumerable<string> GetTagAndAliases(string desiredTag, IOuting outing);

        /// <summary>
        /// Clears the alias cache.
        /// </summary>
        void Clear();
    }
}
