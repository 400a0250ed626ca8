/*
 * Wraps a list of rate tables in a box tagged with the four-character code "adcr". The list is
 * kept exactly as passed and is exposed through an init property and a one-value Deconstruct.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record ChannelRatesBox : Box
    {
        private readonly IReadOnlyList<IRateTable> rateTables;

        public ChannelRatesBox(IReadOnlyList<IRateTable> RateTables) : base("adcr")
        {
            rateTables = RateTables;
        }

        public IReadOnlyList<IRateTable> RateTables
        {
            get => rateTables;
            init => rateTables = value;
        }

        public void Deconstruct(out IReadOnlyList<IRateTable> RateTables)
        {
            RateTables = this.RateTables;
        }
    }
}
