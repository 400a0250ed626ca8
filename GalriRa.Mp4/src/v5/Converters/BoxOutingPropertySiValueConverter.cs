using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.Extensions;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Tags.Schema;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Converters
{
    public class BoxOutingPropertySiValueConverter : IBoxOutingPropertySiValueConverter
    {
        /// <summary>
        /// Maps each SI storage type to the DataType recorded on the outing property.
        /// </summary>
        private readonly IEternalCache<NumericDataType, DataType> m_dataTypeCache;
        private readonly IOutingPropertyFactory m_outingPropertySubDocumentFactory;
        /// <summary>
        /// Maps each SI storage type to the matching closed Convert&lt;T&gt; method, so the generic
        /// argument is chosen at run time without reflection.
        /// </summary>
        private readonly IEternalCache<NumericDataType, Func<IBoxOutingProperty, ISiValue, ITelemetryDataDefinition, IOutingProperty>> m_convertersCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxOutingPropertySiValueConverter"/> class.
        /// </summary>
        /// <param name="outingPropertySubDocumentFactory">The outing property sub document factory.</param>
        /// <param name="convertersCache">The converters cache.</param>
        /// <param name="dataTypeCache">The data type cache.</param>
        public BoxOutingPropertySiValueConverter(
            IOutingPropertyFactory outingPropertySubDocumentFactory,
            IEternalCache<NumericDataType, Func<IBoxOutingProperty, ISiValue, ITelemetryDataDefinition, IOutingProperty>> convertersCache,
            IEternalCache<NumericDataType, DataType> dataTypeCache)
        {
            m_outingPropertySubDocumentFactory =
                outingPropertySubDocumentFactory.ThrowIfNull(nameof(outingPropertySubDocumentFactory));
            m_convertersCache =
                convertersCache.ThrowIfNull(nameof(convertersCache));

            // The two tables below must hold the same ten storage types; a storage type in this
            // table but not in the data type table fails inside Convert<T>.
            m_convertersCache.TryAdd(NumericDataType.U8, Convert<byte>);
            m_convertersCache.TryAdd(NumericDataType.S8, Convert<sbyte>);
            m_convertersCache.TryAdd(NumericDataType.U16, Convert<ushort>);
            m_convertersCache.TryAdd(NumericDataType.S16, Convert<short>);
            m_convertersCache.TryAdd(NumericDataType.U32, Convert<uint>);
            m_convertersCache.TryAdd(NumericDataType.S32, Convert<int>);
            m_convertersCache.TryAdd(NumericDataType.U64, Convert<ulong>);
            m_convertersCache.TryAdd(NumericDataType.S64, Convert<long>);
            m_convertersCache.TryAdd(NumericDataType.F32, Convert<float>);
            m_convertersCache.TryAdd(NumericDataType.F64, Convert<double>);

            // TryAdd keeps entries already in an injected cache, so a shared cache keeps its first
            // mapping.
            m_dataTypeCache = dataTypeCache.ThrowIfNull(nameof(dataTypeCache));

            m_dataTypeCache.TryAdd(NumericDataType.U8, DataType.UnsignedByte);
            m_dataTypeCache.TryAdd(NumericDataType.S8, DataType.SignedByte);
            m_dataTypeCache.TryAdd(NumericDataType.U16, DataType.UnsignedShort);
            m_dataTypeCache.TryAdd(NumericDataType.S16, DataType.SignedShort);
            m_dataTypeCache.TryAdd(NumericDataType.U32, DataType.UnsignedInteger);
            m_dataTypeCache.TryAdd(NumericDataType.S32, DataType.SignedInteger);
            m_dataTypeCache.TryAdd(NumericDataType.U64, DataType.UnsignedLong);
            m_dataTypeCache.TryAdd(NumericDataType.S64, DataType.SignedLong);
            m_dataTypeCache.TryAdd(NumericDataType.F32, DataType.Single);
            m_dataTypeCache.TryAdd(NumericDataType.F64, DataType.Double);
        }
        /// <summary>
        /// Converts a <see cref="IBoxOutingProperty"/> into an <see cref="IOutingProperty"/>.
        /// </summary>
        /// <param name="boxOutingProperty">The box outing property.</param>
        /// <param name="telemetryDataDefinition">The telemetry data definition.</param>
        /// <returns>
        /// An <see cref="IOutingProperty"/> representing the MP4 box outing property.
        /// </returns>
        /// <exception cref="ArgumentNullException">boxOutingProperty or telemetryDataDefinition</exception>
        /// <exception cref="ArgumentException">Does not represent an ISiValue. - boxOutingProperty</exception>
        /// <exception cref="ConversionException">Failed to find a converter for the StorageType of the SiValue.</exception>
        public IOutingProperty Convert(
            IBoxOutingProperty boxOutingProperty,
            ITelemetryDataDefinition telemetryDataDefinition)
        {
            boxOutingProperty.ThrowIfNull(nameof(boxOutingProperty));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            // A null boxed value also fails the pattern test and is rejected here.
            if (
                boxOutingProperty.PropertyType != MP4PropertyType.SIValue ||
                boxOutingProperty.BoxedValue is not ISiValue siValue)
            {
                throw new ArgumentException(
                    $"Does not represent an {nameof(ISiValue)}.", nameof(boxOutingProperty));
            }

            IOutingProperty outingPropertySubDocument = default;
            // The storage type picks the generic Convert<T>; for example Float32 runs
            // Convert<float>, which needs the value to be an ISiValue<float>.
            if (m_convertersCache.TryGetValue(
                siValue.StorageType,
                out Func<IBoxOutingProperty, ISiValue, ITelemetryDataDefinition, IOutingProperty> converterFunc))
            {
                outingPropertySubDocument = converterFunc(boxOutingProperty, siValue, telemetryDataDefinition);
            }
            else
            {
                // An unlisted storage type is an error, not a skipped property.
                throw new ConversionException($"Failed to find a converter for {nameof(siValue.StorageType)} '{siValue.StorageType}'.");
            }

            return outingPropertySubDocument;
        }
        /// <summary>
        /// Converts a <see cref="IBoxOutingProperty" /> into an <see cref="IOutingProperty" />.
        /// </summary>
        /// <typeparam name="T">The resolved type of the SiValue.</typeparam>
        /// <param name="boxOutingProperty">The box outing property.</param>
        /// <param name="siValue">The si value.</param>
        /// <param name="telemetryDataDefinition">The telemetry data definition.</param>
        /// <returns>
        /// An <see cref="IOutingProperty" /> representing the MP4 box outing property.
        /// </returns>
        /// <exception cref="ConversionException">
        /// Failed to find a DataType for {boxOutingProperty.Tag}'s {siValue.StorageType} '{siValue.StorageType}'
        /// or
        /// {boxOutingProperty.Tag}'s BoxedValue is not an ISiValue or
        /// {boxOutingProperty.Tag}'s {siValue.QuantityUnitId} is not defined in ITelemetryDataDefinition {telemetryDataDefinition.Id}.
        /// </exception>
        internal IOutingProperty Convert<T>(
            IBoxOutingProperty boxOutingProperty,
            ISiValue siValue,
            ITelemetryDataDefinition telemetryDataDefinition)
        {
            // The data type is looked up separately from the converter, so both tables must cover
            // the storage type.
            if (!m_dataTypeCache.TryGetValue(siValue.StorageType, out DataType dataType))
            {
                throw new ConversionException($"Failed to find a {nameof(DataType)} for {boxOutingProperty.Tag}'s {nameof(siValue.StorageType)} '{siValue.StorageType}'");
            }

            // The declared storage type must agree with the value's actual generic type; a Float32
            // storage type on a value that is not an ISiValue<float> is rejected.
            if (siValue is not ISiValue<T> convertedSiValue)
            {
                throw new ConversionException($"{boxOutingProperty.Tag}'s BoxedValue is not an ISiValue.");
            }

            // The unit id must be defined in this outing's telemetry data definition; an unknown
            // id fails the conversion rather than storing a property without a unit.
            if (!telemetryDataDefinition.Quantities.TryGetValue(
                siValue.QuantityUnitId,
                out QuantityTag quantityTag))
            {
                throw new ConversionException($"{boxOutingProperty.Tag}'s {nameof(siValue.QuantityUnitId)} is not defined in {nameof(ITelemetryDataDefinition)} {telemetryDataDefinition.Id}.");
            }

            IOutingProperty outingPropertySubDocument = m_outingPropertySubDocumentFactory.CreateWithDefaultParser(
                                boxOutingProperty.Tag,
                                convertedSiValue.Value,
                                dataType,
                                boxOutingProperty.PropertyType.ConvertToTag(),
                                quantityTag);
            return outingPropertySubDocument;
        }
    }
}
