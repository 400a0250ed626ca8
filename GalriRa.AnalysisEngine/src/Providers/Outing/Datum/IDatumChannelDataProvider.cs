/*
 * A datum data provider that also exposes the channel data provider it holds.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public interface IDatumChannelDataProvider : IDatumDataProvider
{
    IChannelDataProvider ChannelDataProvider { get; }
}
