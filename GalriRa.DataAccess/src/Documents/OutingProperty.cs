namespace GalriRa.DataAccess.Documents
{
    using System;
    using System.Globalization;
    using GalriRa.DataAccess.InternalDocuments.Translators;
    using GalriRa.Tags.Schema;
    using Qualefen;
    using Qualefen.Data;
    using Qualefen.Extensions;

    /// <summary>
    /// Represents a (constant) outing property.
    /// </summary>
    public abstract class OutingProperty : IOutingProperty
    {
        /// <summary>
        /// The current version.
        /// </summary>
        public const int CurrentVersion = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutingProperty" /> class.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="boxedValue">The boxed value.</param>
        /// <param name="dataType">The type of the data.</param>
        /// <param name="propertyTypeTag">The type tag.</param>
        /// <param name="quantityTag">The quantity tag.</param>
        /// <param name="version">The version.</param>
        protected OutingProperty(
            string tag,
            object boxedValue,
            DataType dataType,
            OutingPropertyTypeTag propertyTypeTag,
            QuantityTag quantityTag,
            int version = CurrentVersion)
        {
            // The tag must be non-blank; every other value, including a null boxed value, is
            // accepted as given.
            this.Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // BoxedValue keeps the value as an object so callers can read it without knowing T;
            // for value types this is a boxed copy taken at construction.
            this.BoxedValue = boxedValue;
            this.DataType = dataType;
            this.OutingPropertyTypeTag = propertyTypeTag;
            this.QuantityTag = quantityTag;
            this.Version = version;
        }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        /// <value>
        /// The channel tag.
        /// </value>
        public string Tag { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object BoxedValue { get; }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public DataType DataType { get; }

        /// <summary>
        /// Gets the type tag.
        /// </summary>
        /// <value>
        /// The type tag.
        /// </value>
        public OutingPropertyTypeTag OutingPropertyTypeTag { get; }

        /// <summary>
        /// Gets the quantity tag.
        /// </summary>
        /// <value>
        /// The quantity tag.
        /// </value>
        public QuantityTag QuantityTag { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public int Version { get; }

        /// <summary>
        /// Gets the property value as a string.
        /// </summary>
        /// <returns>The property value as a string.</returns>
        public abstract string GetBoxedValueAsString();
    }

    /// <summary>
    /// Represents a generic <see cref="OutingProperty" />.
    /// </summary>
    /// <typeparam name="T">The type of value.</typeparam>
    /// <seealso cref="IOutingProperty{T}" />
    public class OutingProperty<T> : OutingProperty, IOutingProperty<T>
    {
        /// <summary>
        /// An optional formatter; when null, the value is formatted with the invariant culture.
        /// </summary>
        private readonly Func<object, string> m_parser;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutingProperty{T}" /> class.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="value">The value.</param>
        /// <param name="dataType">The type of the data.</param>
        /// <param name="propertyTypeTag">The property type tag.</param>
        /// <param name="quantityTag">The quantity tag.</param>
        /// <param name="version">The version.</param>
        /// <param name="parser">The parser.</param>
        /// <exception cref="ArgumentNullException">
        /// tag
        /// </exception>
        public OutingProperty(
            string tag,
            T value,
            DataType dataType,
            OutingPropertyTypeTag propertyTypeTag,
            QuantityTag quantityTag,
            int version = CurrentVersion,
            Func<object, string> parser = default)
            : base(tag, value, dataType, propertyTypeTag, quantityTag, version)
        {
            // Value and BoxedValue hold the same value, since both come from the same argument and
            // neither can change afterwards.
            this.Value = value;
            this.m_parser = parser;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public T Value { get; }

        /// <summary>
        /// Gets the property value as a string.
        /// </summary>
        /// <returns>
        /// The property value as a string.
        /// </returns>
        public override string GetBoxedValueAsString()
        {
            if (this.m_parser != null)
            {
                // The parser receives the typed value boxed as object, not the BoxedValue
                // reference.
                return this.m_parser(this.Value);
            }

            // Invariant culture keeps the text the same on every machine; for example, 1.5 becomes
            // "1.5", never "1,5". A null value gives an empty string.
            return Convert.ToString(this.BoxedValue, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A factory for <see cref="IOutingProperty{T}" /> instances.
    /// </summary>
    public class OutingPropertyFactory : IOutingPropertyFactory
    {
        private readonly IOutingPropertyValueConverter m_outingPropertyValueConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutingPropertyFactory"/> class.
        /// </summary>
        /// <param name="outingPropertyValueConverter">The outing property value converter.</param>
        public OutingPropertyFactory(IOutingPropertyValueConverter outingPropertyValueConverter)
        {
            // The converter is needed only by CreateWithDefaultParser but is required here so that
            // call cannot fail later.
            this.m_outingPropertyValueConverter = outingPropertyValueConverter.ThrowIfNull(nameof(outingPropertyValueConverter));
        }

        /// <summary>
        /// Creates a new <see cref="IOutingProperty{T}"/>.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="value">The value.</param>
        /// <param name="dataType">The type of the data.</param>
        /// <param name="propertyTypeTag">The property type tag.</param>
        /// <param name="quantityTag">The quantity tag.</param>
        /// <param name="version">The version.</param>
        /// <param name="parser">The parser.</param>
        /// <returns>
        /// A new <see cref="IOutingProperty"/> instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// tag
        /// </exception>
        public IOutingProperty<T> Create<T>(
            string tag,
            T value,
            DataType dataType,
            OutingPropertyTypeTag propertyTypeTag,
            QuantityTag quantityTag,
            int version = OutingProperty.CurrentVersion,
            Func<object, string> parser = default)
        {
            // Arguments pass through unchanged; tag validation happens in the property
            // constructor.
            return new OutingProperty<T>(
                tag,
                value,
                dataType,
                propertyTypeTag,
                quantityTag,
                version,
                parser);
        }

        /// <summary>
        /// Creates the with default parser.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tag">The tag.</param>
        /// <param name="value">The value.</param>
        /// <param name="dataType">The type of the data.</param>
        /// <param name="propertyTypeTag">The property type tag.</param>
        /// <param name="quantityTag">The quantity tag.</param>
        /// <returns>
        /// The new <see cref="IOutingProperty" /> instance.
        /// </returns>
        public IOutingProperty<T> CreateWithDefaultParser<T>(
            string tag,
            T value,
            DataType dataType,
            OutingPropertyTypeTag propertyTypeTag,
            QuantityTag quantityTag)
            => this.Create(
                tag,
                value,
                dataType,
                propertyTypeTag,
                quantityTag,
                OutingProperty.CurrentVersion,
                this.m_outingPropertyValueConverter.GetParserToString(propertyTypeTag));
    }
}
