namespace GalriRa.DataAccess.Documents
{
    using System;
    using Qualefen;
    using Qualefen.Extensions;

    /// <summary>
    /// A class tag describing the type of an outing. Elements are:
    /// <list type="bullet">
    /// <item>
    /// <term>Region</term>
    /// <description>e.g. com.qualefen</description>
    /// </item>
    /// <item>
    /// <term>Domain</term>
    /// <description>e.g. outingtype</description>
    /// </item>
    /// <item>
    /// <term>Name</term>
    /// <description>e.g. None</description>
    /// </item>
    /// </list>
    /// </summary>
    /// <seealso cref="IEquatable{GalriRa.DataAccess.Documents.OutingTypeTag}" />
    public readonly struct OutingTypeTag : IEquatable<OutingTypeTag>
    {
        /// <summary>
        /// This is null only for default(OutingTypeTag), since the constructor rejects null and
        /// blank values.
        /// </summary>
        private readonly string m_value;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutingTypeTag"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException">value</exception>
        public OutingTypeTag(string value)
        {
            // Any non-blank string is accepted; its region, domain and name parts are not checked.
            this.m_value = value.ThrowIfNullOrWhiteSpace(nameof(value));
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The class tag.
        /// </value>
        /// <exception cref="InvalidOperationException">This OutingTypeTag is default.</exception>
        public string Value => this.m_value ?? throw new InvalidOperationException("This OutingTypeTag is default.");

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString() => this.m_value ?? "OutingTypeTag()";

        /// <summary>
        /// Indicates whether the current object is equal to another object of the
        /// same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// <see langword="true"/> if the current object is equal to the <paramref
        /// name="other"/> parameter; otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(OutingTypeTag other) => this.m_value == other.m_value;

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// <see langword="true"/> if the specified object is equal to the current
        /// object; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj) => obj is OutingTypeTag other && this.Equals(other);

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode() => this.m_value?.GetHashCode(StringComparison.Ordinal) ?? 0;

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(OutingTypeTag left, OutingTypeTag right) => left.Equals(right);

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(OutingTypeTag left, OutingTypeTag right) => !(left == right);

        /// <summary>
        /// Defines an implicit conversion of a given object to a type tag.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        public static implicit operator OutingTypeTag(string value) => FromString(value);

        /// <summary>
        /// Converts from string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The type tag.</returns>
        public static OutingTypeTag FromString(string value) => new OutingTypeTag(value);
    }
}
