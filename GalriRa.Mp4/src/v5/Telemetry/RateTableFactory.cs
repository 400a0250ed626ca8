/*
 * Declares a delegate that builds a rate table from a byte id and a list of rate definitions.
 */
namespace GalriRa.Mp4.v5.Telemetry
{
    using System.Collections.Generic;

    public delegate IRateTable RateTableFactory(byte id, IReadOnlyList<IRateDefinition> rateDefinitions);
}
