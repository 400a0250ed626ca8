using System;
using GalriRa.DataAccess.Documents;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BitFieldEntryConverterFactory" /> class.
    /// </summary>
    /// <param name="bitFieldEntryDocumentFactory">The bit field entry document factory.</param>
    public class BitFieldEntryConverterFactory(IBitFieldEntryFactory bitFieldEntryDocumentFactory) : IBitFieldEntryConverterFactory
    {
        /// <summary>
        /// The factory is held for the life of this instance and passed to every converter it
        /// creates, so all converters share one document factory; a null argument fails at
        /// construction rather than on first use.
        /// </summary>
        private readonly IBitFieldEntryFactory m_bitFieldEntryDocumentFactory =
            bitFieldEntryDocumentFactory.ThrowIfNull(nameof(bitFieldEntryDocumentFactory));
        /// <summary>
        /// Creates a converter for the specific <see cref="TCalibratedValue"/> type.
        /// </summary>
        /// <typeparam name="TCalibratedValue">The type of the calibration definition's calibrated value type.</typeparam>
        /// <returns>
        /// An instance of an <see cref="IBitFieldEntryConverter" />
        /// specific to the calibration definition value type.
        /// </returns>
        public IBitFieldEntryConverter Create<TCalibratedValue>()
            where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible =>
                new BitFieldEntryConverter<TCalibratedValue>(m_bitFieldEntryDocumentFactory);
    }
}
