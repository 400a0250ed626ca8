using System;
using System.ComponentModel;
using System.Globalization;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines a unique identifier of the type of an outing property's value, such as
    /// com.qualefen.outingpropertytype.sivalue.
    /// </summary>
    [TypeConverter(typeof(OutingPropertyTypeTagConverter))]
    public readonly struct OutingPropertyTypeTag : IEquatable<OutingPropertyTypeTag>
    {
        /// <summary>
        /// Null only in default(OutingPropertyTypeTag), which is what a stored property without a type
        /// tag reads back as.
        /// </summary>
        private readonly string m_value;

        public OutingPropertyTypeTag(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
            }

            m_value = value;
        }

        /// <summary>
        /// Gets the string representation of the type tag; a default instance throws
        /// InvalidOperationException.
        /// </summary>
        public string Value => m_value ?? throw new InvalidOperationException("This OutingPropertyTypeTag is default.");

        public override string ToString() => m_value == null ? nameof(OutingPropertyTypeTag) + "()" : m_value;

        public bool Equals(OutingPropertyTypeTag other) => m_value == other.m_value;

        public override bool Equals(object obj) => obj is OutingPropertyTypeTag other && Equals(other);

        public override int GetHashCode() => m_value?.GetHashCode() ?? 0;

        public static bool operator ==(OutingPropertyTypeTag left, OutingPropertyTypeTag right) => left.Equals(right);

        public static bool operator !=(OutingPropertyTypeTag left, OutingPropertyTypeTag right) => !(left == right);
    }

    /// <summary>
    /// Converts a type tag to and from its string, so serializers (an exported outing's JSON)
    /// write and read the tag as a plain string.
    /// </summary>
    public class OutingPropertyTypeTagConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            => value is string text ? new OutingPropertyTypeTag(text) : base.ConvertFrom(context, culture, value);

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            => destinationType == typeof(string) && value is OutingPropertyTypeTag tag ? tag.Value : base.ConvertTo(context, culture, value, destinationType);
    }
}
