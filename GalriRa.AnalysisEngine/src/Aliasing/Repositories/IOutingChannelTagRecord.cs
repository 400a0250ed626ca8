/*
 * Cache key pairing an outing with a channel tag, with equality defined on the pair.
 */
using System;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Aliasing.Repositories
{
    public interface IOutingChannelTagRecord : IEquatable<IOutingChannelTagRecord>
    {
        IOuting Outing { get; }

        string Tag { get; }
    }
}
