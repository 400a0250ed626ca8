/*
 * Writes a rate table as a one-byte id, a one-byte count of rate definitions, then each rate
 * definition in the collection's enumeration order through the injected rate definition writer.
 * Each rate definition carries its own interval and channels, so a table nests table, definition
 * and channel records.
 */
using System;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <inheritdoc />
    public class RateTableWriter : IRateTableWriter
    {
        /// <summary>
        /// Both arguments are checked for null before the first byte is written, so a null argument
        /// leaves the stream unchanged.
        /// </summary>
        public void Write(GalriRa.Mp4.v5.Telemetry.IRateTable rateTable, IStreamWriter streamWriter)
        {
            if (rateTable == null)
            {
                throw new ArgumentNullException(nameof(rateTable));
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            streamWriter.WriteByte(rateTable.Id);
            streamWriter.WriteByte((byte)rateTable.RateDefinitions.Count);

            foreach (GalriRa.Mp4.v5.Telemetry.IRateDefinition rateDefinition in rateTable.RateDefinitions)
            {
                m_rateDefinitionWriter.Write(rateDefinition, streamWriter);
            }
        }

        public RateTableWriter(IRateDefinitionWriter rateDefinitionWriter)
        {
            m_rateDefinitionWriter = rateDefinitionWriter ?? throw new ArgumentNullException(nameof(rateDefinitionWriter));
        }

        private readonly IRateDefinitionWriter m_rateDefinitionWriter;
    }
}
