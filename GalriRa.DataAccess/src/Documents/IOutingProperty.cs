using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using System;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines the contract for an element of information about the outing, 
    /// </summary>
    public interface IOutingProperty
    {
        /// <summary>
        /// Gets the tag associated with this <see cref="IOutingProperty"/>.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the value associated with this <see cref="IOutingProperty"/>.
        /// </summary>
        object? BoxedValue { get; }

        /// <summary>
        /// Gets the <see cref="BoxedValue"/> data type.
        /// </summary>
        DataType DataType { get; }

        /// <summary>
        /// Gets the <see cref="OutingPropertyTypeTag"/> of this <see cref="IOutingProperty"/>.
        /// </summary>
        OutingPropertyTypeTag OutingPropertyTypeTag { get; }

        /// <summary>
        /// Gets the <see cref="QuantityTag"/> of this <see cref="IOutingProperty"/>.
        /// </summary>
        QuantityTag QuantityTag { get; }
        
        /// <summary>
        /// Gets the version of this <see cref="IOutingProperty"/>.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// Returns a string representation of the <see cref="BoxedValue"/> property.
        /// </summary>
        /// <returns>A <see cref="string"/> representation of the <see cref="BoxedValue"/>.</returns>
        string GetBoxedValueAsString();
    }

    /// <summary>
    /// Defines a factory that can create instances of <see cref="IOutingProperty{T}"/>.
    /// </summary>
    public interface IOutingPropertyFactory
    {
        /// <summary>
        /// Returns an instance of <see cref="IOutingProperty{T}"/> for the given parameters.
        /// </summary>
        /// <typeparam name="T">The type of value to be set on the <see cref="IOutingProperty"/>.</typeparam>
        /// <param name="tag">The tag of the outing property.</param>
        /// <param name="value">The value to set for the outing property.</param>
        /// <param name="dataType">The <see cref="DataType"/> value type that the outing property represents.</param>
        /// <param name="propertyTypeTag">The <see cref="OutingPropertyTypeTag"/> corresponding to this property's
        /// value when it was stored. This type tag denotes how the property's value should be stored and retrieved
        /// from the underlying storage mechanism.</param>
        /// <param name="quantityTag">The <see cref="QuantityTag"/> representing the contextual measurement this
        /// property originated from.</param>
        /// <param name="version">The version of this IOutingProperty.</param>
        /// <param name="parser">The parser to use whenever the property's value is to be parsed to a string representation.</param>
        IOutingProperty<T> Create<T>(
            string tag,
            T value,
            DataType dataType,
            OutingPropertyTypeTag propertyTypeTag,
            QuantityTag quantityTag,
            int version = 1,
            Func<object, string>? parser = null);

        /// <summary>
        /// Returns an instance of <see cref="IOutingProperty{T}"/> for the given parameters
        /// initialized with its default parser.
        /// </summary>
        /// <typeparam name="T">The type of value to be set on the <see cref="IOutingProperty"/>.</typeparam>
        /// <param name="tag">The tag of the outing property.</param>
        /// <param name="value">The value to set for the outing property.</param>
        /// <param name="dataType">The <see cref="DataType"/> value type that the outing property represents.</param>
        /// <param name="propertyTypeTag">The <see cref="OutingPropertyTypeTag"/> corresponding to this property's
        /// value when it was stored. This type tag denotes how the property's value should be stored and retrieved
        /// from the underlying storage mechanism.</param>
        /// <param name="quantityTag">The <see cref="QuantityTag"/> representing the contextual measurement this
        /// property originated from.</param>
        IOutingProperty<T> CreateWithDefaultParser<T>(
            string tag,
            T value,
            DataType dataType,
            OutingPropertyTypeTag propertyTypeTag,
            QuantityTag quantityTag);
    }

    /// <summary>
    /// Defines the contract for an <see cref="IOutingProperty"/> that stores a value of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of value this <see cref="IOutingProperty"/> represents.</typeparam>
    public interface IOutingProperty<T> : IOutingProperty
    {
        /// <summary>
        /// Gets the value associated with this <see cref="IOutingProperty"/>.
        /// </summary>
        T Value { get; }
    }
}
