using System;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.Extensions;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Tags;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Converts MP4 box outing properties of a single property type into outing properties.
    /// </summary>
    /// <typeparam name="T">The type of the boxed value.</typeparam>
    public class BoxOutingPropertyConverter<T> : IBoxOutingPropertyConverter<T>, IBoxOutingPropertyConverter
    {
        /// <summary>
        /// The document factory builds every outing property this converter returns.
        /// </summary>
        private readonly IOutingPropertyFactory m_outingPropertySubDocumentFactory;
        /// <summary>
        /// Fixed at construction; Convert rejects any box property whose type differs from this
        /// one.
        /// </summary>
        private readonly MP4PropertyType m_mp4PropertyType;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxOutingPropertyConverter{T}"/> class.
        /// </summary>
        /// <param name="mp4PropertyType">Type of MP4 property.</param>
        /// <param name="outingPropertySubDocumentFactory">The outing property sub document factory.</param>
        public BoxOutingPropertyConverter(
            MP4PropertyType mp4PropertyType,
            IOutingPropertyFactory outingPropertySubDocumentFactory)
        {
            m_outingPropertySubDocumentFactory =
                outingPropertySubDocumentFactory.ThrowIfNull(nameof(outingPropertySubDocumentFactory));
            m_mp4PropertyType = mp4PropertyType;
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
        /// <exception cref="ArgumentException">Does not represent the converter's property type. - boxOutingProperty</exception>
        public IOutingProperty Convert(
            IBoxOutingProperty boxOutingProperty,
            ITelemetryDataDefinition telemetryDataDefinition)
        {
            boxOutingProperty.ThrowIfNull(nameof(boxOutingProperty));
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

            // Both the declared property type and the runtime type of the boxed value must match;
            // a null boxed value also fails the pattern test and is rejected.
            if (
                boxOutingProperty.PropertyType != m_mp4PropertyType ||
                boxOutingProperty.BoxedValue is not T value)
            {
                throw new ArgumentException(
                    $"Does not represent an {m_mp4PropertyType}.", nameof(boxOutingProperty));
            }

            // The tag comes from the box property's type, which the check above has already made
            // equal to the converter's own type.
            OutingPropertyTypeTag outingPropertyTypeTag = boxOutingProperty.PropertyType.ConvertToTag();
            // Non-SI properties carry no unit, so the data type is Object and the quantity is
            // None.
            return m_outingPropertySubDocumentFactory.CreateWithDefaultParser(
                boxOutingProperty.Tag,
                value,
                DataType.Object,
                outingPropertyTypeTag,
                QuantityTags.None);
        }
    }
}
