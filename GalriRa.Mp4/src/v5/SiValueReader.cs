/*
 * Reads one numeric value of a given stored type from a stream and wraps it, with its quantity
 * unit id, through the value factory.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Mp4.v5.Boxes.Readers;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5
{
    public class SiValueReader : ISiValueReader
    {
        private readonly INumberValueReader m_numberValueReader;
        private readonly ISiValueFactory m_siValueFactory;

        #region ISiValueReader Members

        public SiValueReader(INumberValueReader numberValueReader, ISiValueFactory siValueFactory)
        {
            m_numberValueReader = numberValueReader.ThrowIfNull(nameof(numberValueReader));
            m_siValueFactory = siValueFactory.ThrowIfNull(nameof(siValueFactory));
        }

        [ExcludeFromCodeCoverage]
        public ISiValue ReadValue(ushort quantityUnitId, NumericDataType type, IStreamReader streamReader)
        {
            streamReader.ThrowIfNull(nameof(streamReader));

            // The value is dynamic so that Create<T> is bound at run time to the actual type Read
            // returned; a boxed ushort yields an ISiValue<ushort>, and a reference-type result
            // would fail that binding.
            dynamic value = m_numberValueReader.Read(type, streamReader);
            return m_siValueFactory.Create(value, quantityUnitId, type);
        }

        #endregion
    }
}
