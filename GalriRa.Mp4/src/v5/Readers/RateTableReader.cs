/*
 * Reads one rate table: a byte table index, a byte count of rate definitions (so at most 255),
 * then each rate definition in turn. Definitions are keyed by interval in a SortedList, so the
 * table receives them in ascending interval order whatever their order in the stream.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Readers
{
    public class RateTableReader : IRateTableReader
    {
        private readonly RateTableFactory m_rateTableFactory;
        private readonly IRateDefinitionReader m_rateDefinitionReader;

        public RateTableReader(
            RateTableFactory rateTableFactory,
            IRateDefinitionReader rateDefinitionReader)
        {
            m_rateTableFactory = rateTableFactory ?? throw new ArgumentNullException(nameof(rateTableFactory));
            m_rateDefinitionReader = rateDefinitionReader ?? throw new ArgumentNullException(nameof(rateDefinitionReader));
        }

        public IRateTable Read(Qualefen.IO.IStreamReader streamReader)
        {
            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            var rateTableIndex = streamReader.ReadByte();
            var rateDefinitionsCount = streamReader.ReadByte();
            // Capacity is preset from the count. SortedList.Add throws ArgumentException when two
            // definitions share an interval, so each interval within a table must be unique.
            var rateDefinitions = new SortedList<TimeSpan, IRateDefinition>(rateDefinitionsCount);

            for (int i = 0; i < rateDefinitionsCount; i++)
            {
                var rateDefinition = m_rateDefinitionReader.Read(streamReader);
                rateDefinitions.Add(rateDefinition.Interval, rateDefinition);
            }

            // For example, intervals of 100 ms, 10 ms and 50 ms in the stream reach the factory as
            // 10, 50 and 100 ms.
            return m_rateTableFactory(
                rateTableIndex,
                rateDefinitions.Values.AsReadOnlyList()
                );
        }
    }
}
