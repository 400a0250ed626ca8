/*
 * Builds a channel data domain over an outing data span from a channel provider, a timestamp
 * interpolator, a configuration and a tag.
 */
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public delegate IChannelDataDomain ChannelDataDomainFactory(
    IOutingDataSpan parent,
    IChannelDataProvider channelDataProvider,
    IInterpolator timestampInterpolator,
    IChannelDataDomainConfiguration channelDataDomainConfiguration,
    string tag);
