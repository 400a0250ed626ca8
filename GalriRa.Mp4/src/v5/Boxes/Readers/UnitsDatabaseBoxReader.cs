/*
 * Wraps the ushort-to-string dictionary produced by the shared dictionary box reader into a units
 * database box.
 */
namespace GalriRa.Mp4.v5.Boxes.Readers
{
    using System.Collections.Generic;
    using Qualefen.Logging;

    public class UnitsDatabaseBoxReader : DictionaryBoxReaderBase<UnitsDatabaseBox>, IUnitsDatabaseBoxReader
    {
        public UnitsDatabaseBoxReader(ILogger logger)
            : base(logger)
        {
        }

        protected override UnitsDatabaseBox Create(IReadOnlyDictionary<ushort, string> dictionary)
        {
            return new UnitsDatabaseBox(dictionary);
        }
    }
}
