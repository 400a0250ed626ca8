/*
 * Declares a delegate that builds a rate definition from one interval and its channel definitions.
 */
namespace GalriRa.Mp4.v5.Telemetry
{
    using System;
    using System.Collections.Generic;
    using GalriRa.Tags.Schema;

    public delegate IRateDefinition RateDefinitionFactory(TimeSpan interval, IEnumerable<IChannelDefinition> channelDefinitions);
}
