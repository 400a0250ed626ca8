/*
 * Creates the datum channel data provider for the given channel tag.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public delegate IDatumChannelDataProvider DatumChannelDataProviderFactory(string tag);
