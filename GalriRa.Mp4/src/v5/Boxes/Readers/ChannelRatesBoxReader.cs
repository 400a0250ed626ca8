/*
 * Reads the channel-rates box: a one-byte count followed by that many rate tables. The tables are
 * gathered in a list sorted by table id, so the box holds them in ascending id order whatever
 * order they appear in the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.Mp4.v5.Readers;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class ChannelRatesBoxReader : IChannelRatesBoxReader
    {
        private readonly IRateTableReader m_rateTableReader;

        public ChannelRatesBoxReader(IRateTableReader rateTableReader)
        {
            m_rateTableReader = rateTableReader.ThrowIfNull(nameof(rateTableReader));
        }

        public ChannelRatesBox Read(BoxMetadata boxMetadata, Qualefen.IO.IStreamReader streamReader)
        {
            boxMetadata.ThrowIfNull(nameof(boxMetadata));
            streamReader.ThrowIfNull(nameof(streamReader));

            streamReader.Seek(boxMetadata.ContentOffset, SeekOrigin.Begin);
            // The count is a single byte, so a box holds at most 255 rate tables; a count of 0
            // yields an empty box.
            var rateTableCount = streamReader.ReadByte();
            var rateTables = new SortedList<byte, IRateTable>(rateTableCount);
            for (var i = 0; i < rateTableCount; i++)
            {
                var rateTable = m_rateTableReader.Read(streamReader);
                // SortedList.Add throws ArgumentException if two tables share an id. For ids read
                // as 3, 1, 2, the box stores them in the order 1, 2, 3.
                rateTables.Add(rateTable.Id, rateTable);
            }

            return new ChannelRatesBox(rateTables.Values.ToList());
        }
    }
}
