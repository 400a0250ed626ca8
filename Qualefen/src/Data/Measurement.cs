using System;
using System.Globalization;

namespace Qualefen.Data
{
    /// <summary>
    /// Encapsulates a measurement to be used for unit conversions by storing
    /// both the numeric value of the measurement and its unit (optionally with decoration)
    /// </summary>
    /// <typeparam name="TValue">The numerical representation of this measurement.</typeparam>
    public readonly struct Measurement<TValue> : IMeasurement<TValue>, IEquatable<Measurement<TValue>>
        where TValue : struct, IEquatable<TValue>
    {
        #region Fields

        /// <summary>
        /// Holds the value boxed as object, or null when no value was given. ToString and the
        /// double conversion read it.
        /// </summary>
        private readonly object _boxedValue;
        private readonly Type _dataType;
        private readonly MeasurementInferenceType _inferenceType;
        /// <summary>
        /// A null here means the measurement has no value; HasValue and Equals both go by it.
        /// </summary>
        private readonly TValue? _value;
        /// <summary>
        /// Created in the constructor, so copies of this struct share one Lazy, and the conversion
        /// runs at most once for all of them.
        /// </summary>
        private readonly Lazy<double> m_convertToDouble;
        #endregion

        #region Constructors & Destructors
        
        /// <summary>
        /// Initialises a new instance of the <see cref="Measurement{TValue}"/> structure.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="inferenceType">Type of the inference.</param>
        public Measurement(TValue? value, MeasurementInferenceType inferenceType = MeasurementInferenceType.Exact)
        {
            // Boxing a non-null TValue? boxes the underlying TValue, so a double measurement is
            // stored as a boxed double, which ConvertToDouble tests for.
            _value = value;
            // Box it to allow the instance to be converted to a specific type.
            if (value != null)
                _boxedValue = value;
            else
                _boxedValue = null;
            _inferenceType = inferenceType;
            // Always typeof(TValue), so two Measurement<TValue> values always have the same
            // DataType.
            _dataType = typeof (TValue);

            m_convertToDouble = new Lazy<double>(ConvertToDouble);
        }
        
        #endregion
            
        #region Properties 
        /// <summary>
        /// Gets a value indicating whether this measurement has a value.
        /// </summary>
        public bool HasValue => Value != null;

        /// <summary>
        /// Gets the boxed value of this instance.
        /// </summary>
        public object BoxedValue => _boxedValue;

        /// <summary>
        /// Gets the type of the data held by this instance.
        /// </summary>
        public Type DataType => _dataType;

        /// <summary>
        /// Gets the inference type of this instance.
        /// </summary>
        public MeasurementInferenceType InferenceType => _inferenceType;

        /// <summary>
        /// Gets the value of this instance as a double.
        /// </summary>
        public double AsDouble() => m_convertToDouble?.Value ?? double.NaN;

        /// <summary>
        /// Gets the strongly typed value of this instance.
        /// </summary>
        public TValue? Value => _value;
        #endregion

        #region Methods
        /// <summary>
        /// Converts the underlying value to double.
        /// </summary>
        private double ConvertToDouble()
        {
            // NaN is the result for a missing value and for a value that Convert cannot turn into
            // a double; callers cannot tell these cases apart.
            var convertedDouble = double.NaN;
            // A boxed double is unboxed directly, without going through Convert.
            if (BoxedValue is double)
            {
                convertedDouble = (double) BoxedValue;
            }
            else if (HasValue)
            {
                try
                {
                    // InvariantCulture keeps the result the same whatever culture the thread runs
                    // in. InvalidCastException and FormatException are swallowed, and the result
                    // stays NaN.
                    convertedDouble = Convert.ToDouble(BoxedValue, CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                }
                catch (FormatException)
                {
                }
            }

            return convertedDouble;
        }
        #endregion

        #region Overriden methods

        /// <inheritdoc />
        public override string ToString() => $"{this.BoxedValue} ({this.DataType})";

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (!(obj is Measurement<TValue>))
                return false;

            var other = (Measurement<TValue>)obj;
            // Value.Equals compares the nullables, so two measurements without a value are equal
            // when their InferenceType matches.
            return Value.Equals(other.Value) && DataType == other.DataType && InferenceType == other.InferenceType;
        }

        /// <inheritdoc />
        public override int GetHashCode() => Value.GetHashCode() ^ DataType.GetHashCode() ^ InferenceType.GetHashCode();
        #endregion
        
        #region Equality members

        /// <inheritdoc />
        public bool Equals(Measurement<TValue> other) => Equals((object)other);

        /// <summary>
        /// Goes through Equals(object), so every comparison boxes both structs.
        /// </summary>
        public static bool operator ==(Measurement<TValue> left, Measurement<TValue> right) => left.Equals(right);

        /// <inheritdoc />
        public static bool operator !=(Measurement<TValue> left, Measurement<TValue> right) => !(left == right);
        #endregion
    }
}
