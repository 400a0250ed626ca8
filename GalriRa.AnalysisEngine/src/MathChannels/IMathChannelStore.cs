/*
 * ChannelTagAliaser calls IsDefined and then ContainsInputs, and reports the missing list in its
 * warning.
 */
using GalriRa.DataAccess.Documents;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathChannels;

public interface IMathChannelStore
{
    bool IsDefined(string channelTag);

    bool ContainsInputs(string channelTag, IOuting outing, out IReadOnlyList<string> missingChannels);

    IMathChannel GetChannel(string channelTag, IOuting outing);
}
