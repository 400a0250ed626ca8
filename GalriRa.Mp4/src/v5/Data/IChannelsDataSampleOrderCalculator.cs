/*
 * Produces the (timestamp, rate) order in which samples from several rate definitions fall,
 * starting at startTick; endTick is optional.
 */
using System;
using System.Collections.Generic;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data;

public interface IChannelsDataSampleOrderCalculator
{
    IEnumerable<(TimeSpan timestamp, IRateDefinition rate)> GetSampleOrder(
        TimeSpan startTick,
        IReadOnlyList<IRateDefinition> rateDefinitions,
        TimeSpan? endTick = null);
}
