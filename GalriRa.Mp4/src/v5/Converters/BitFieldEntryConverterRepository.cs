using System;
using System.Collections.Generic;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Maps each numeric calibrated value type to its bit field entry converter; only the ten
    /// primitive numeric types are registered, so any other type makes TryGet return false.
    /// </summary>
    public class BitFieldEntryConverterRepository : IBitFieldEntryConverterRepository
    {
        private readonly IReadOnlyDictionary<Type, IBitFieldEntryConverter> m_convertersRepository;
        /// <summary>
        /// Initializes a new instance of the <see cref="BitFieldEntryConverterRepository" /> class.
        /// </summary>
        /// <param name="bitFieldEntryConverterFactory">The bit field entry converter factory.</param>
        public BitFieldEntryConverterRepository(
            IBitFieldEntryConverterFactory bitFieldEntryConverterFactory)
        {
            // The factory is only used inside this constructor, so it is checked but not stored.
            bitFieldEntryConverterFactory.ThrowIfNull(nameof(bitFieldEntryConverterFactory));

            // Every converter is created eagerly here and the dictionary is never changed
            // afterwards, so lookups need no locking and each type always yields the same
            // converter instance.
            m_convertersRepository = new Dictionary<Type, IBitFieldEntryConverter>
            {
                { typeof(byte), bitFieldEntryConverterFactory.Create<byte>() },
                { typeof(sbyte), bitFieldEntryConverterFactory.Create<sbyte>() },
                { typeof(short), bitFieldEntryConverterFactory.Create<short>() },
                { typeof(ushort), bitFieldEntryConverterFactory.Create<ushort>() },
                { typeof(int), bitFieldEntryConverterFactory.Create<int>() },
                { typeof(uint), bitFieldEntryConverterFactory.Create<uint>() },
                { typeof(long), bitFieldEntryConverterFactory.Create<long>() },
                { typeof(ulong), bitFieldEntryConverterFactory.Create<ulong>() },
                { typeof(float), bitFieldEntryConverterFactory.Create<float>() },
                { typeof(double), bitFieldEntryConverterFactory.Create<double>() },
            };
        }
        /// <summary>
        /// Tries to get a converter for the specific <see cref="type"/>.
        /// </summary>
        /// <param name="type">The type of the calibration definition's calibrated value type.</param>
        /// <param name="converter">
        /// When this method returns, contains the <see cref="IBitFieldEntryConverter"/> associated with the specified type,
        /// if the type is found; otherwise, <c>null</c>. This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// <c>true</c> if the type was retrieved successfully and has an <see cref="IBitFieldEntryConverter"/> associated it; otherwise, <c>false</c>.
        /// </returns>
        public bool TryGet(Type type, out IBitFieldEntryConverter converter) =>
            m_convertersRepository.TryGetValue(type, out converter);
    }
}
