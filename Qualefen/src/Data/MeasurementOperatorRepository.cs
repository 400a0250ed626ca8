/*
 * Maps ten primitive numeric value types to signed, floating-point and widened counterparts
 * through static lookup tables, hands out one shared arithmetic operator per value type, and
 * builds typed conversion delegates on demand. A converter is made by CreateConverter, which looks
 * up a factory method name by output type, closes that generic method over the input type through
 * reflection and invokes it. GetConverter caches each result per (input, output) pair in a
 * concurrent dictionary so reflection runs only on a cache miss. Any type outside the tables makes
 * the lookup throw InvalidMeasurementOperationException. Generated converters map a missing input
 * to null, and the integer ones also map an overflow to null.
 */
using Qualefen.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace Qualefen.Data
{
    /// <summary>
    /// Provides a repository of <see cref="IMeasurementArithmeticOperator{TValue}"/> and other operators for all supported value types.
    /// </summary>
    public class MeasurementOperatorRepository : IMeasurementOperatorRepository
    {
        /// <summary>
        /// Signed types, float and double map to themselves; byte, ushort and uint map to the next
        /// wider signed type, so byte 200 becomes short 200 and uint 3000000000 becomes long
        /// 3000000000. ulong maps to long.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, Type> s_signedPromotions = new Dictionary<Type, Type>
        {
            [typeof(byte)] = typeof(short),
            [typeof(ushort)] = typeof(int),
            [typeof(uint)] = typeof(long),
            [typeof(ulong)] = typeof(long),
            [typeof(sbyte)] = typeof(sbyte),
            [typeof(short)] = typeof(short),
            [typeof(int)] = typeof(int),
            [typeof(long)] = typeof(long),
            [typeof(float)] = typeof(float),
            [typeof(double)] = typeof(double)
        };

        /// <summary>
        /// Integer types up to 16 bits map to float and 32- or 64-bit integers map to double, so
        /// short maps to float and uint to double; float and double map to themselves.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, Type> s_floatingPointPromotions = new Dictionary<Type, Type>
        {
            [typeof(byte)] = typeof(float),
            [typeof(ushort)] = typeof(float),
            [typeof(uint)] = typeof(double),
            [typeof(ulong)] = typeof(double),
            [typeof(sbyte)] = typeof(float),
            [typeof(short)] = typeof(float),
            [typeof(int)] = typeof(double),
            [typeof(long)] = typeof(double),
            [typeof(float)] = typeof(float),
            [typeof(double)] = typeof(double)
        };

        /// <summary>
        /// Unsigned integers map to ulong, signed integers to long and float to double, so short
        /// maps to long and byte to ulong.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, Type> s_wideningPromotions = new Dictionary<Type, Type>
        {
            [typeof(byte)] = typeof(ulong),
            [typeof(ushort)] = typeof(ulong),
            [typeof(uint)] = typeof(ulong),
            [typeof(ulong)] = typeof(ulong),
            [typeof(sbyte)] = typeof(long),
            [typeof(short)] = typeof(long),
            [typeof(int)] = typeof(long),
            [typeof(long)] = typeof(long),
            [typeof(float)] = typeof(double),
            [typeof(double)] = typeof(double)
        };

        /// <summary>
        /// Keyed by output type; each value names a private static generic factory that
        /// CreateConverter finds by reflection, and nameof makes a renamed factory fail to compile
        /// instead of failing at lookup time. Output types missing from this table get no
        /// converter.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, string> s_convertibleConverterFactoryNames = new Dictionary<Type, string>
        {
            [typeof(byte)] = nameof(CreateIConvertibleToUnsignedByteConverter),
            [typeof(ushort)] = nameof(CreateIConvertibleToUnsignedShortConverter),
            [typeof(uint)] = nameof(CreateIConvertibleToUnsignedIntegerConverter),
            [typeof(ulong)] = nameof(CreateIConvertibleToUnsignedLongConverter),
            [typeof(sbyte)] = nameof(CreateIConvertibleToSignedByteConverter),
            [typeof(short)] = nameof(CreateIConvertibleToSignedShortConverter),
            [typeof(int)] = nameof(CreateIConvertibleToSignedIntegerConverter),
            [typeof(long)] = nameof(CreateIConvertibleToSignedLongConverter),
            [typeof(float)] = nameof(CreateIConvertibleToSingleConverter),
            [typeof(double)] = nameof(CreateIConvertibleToDoubleConverter),
        };

        /// <summary>
        /// Passed to every IConvertible call below so results do not depend on the calling thread's
        /// current culture.
        /// </summary>
        private static readonly IFormatProvider s_convertibleConverterFormatProvider = CultureInfo.InvariantCulture;
        /// <summary>
        /// Each value is a MeasurementConversionOperator&lt;TIn, TOut&gt; stored as Delegate
        /// because the generic arguments differ per key; the generic GetConverter casts it back. A
        /// concurrent dictionary lets several threads read and add converters without an external
        /// lock.
        /// </summary>
        private readonly ConcurrentDictionary<(Type InputValueType, Type OutputValueType), Delegate> m_converters = new ConcurrentDictionary<(Type, Type), Delegate>();

        /// <summary>
        /// One operator instance per value type is created with the repository and shared by every
        /// caller. The entries are stored as object because their generic interface types differ;
        /// GetArithmeticOperator&lt;TValue&gt; casts them back.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, object> m_arithmeticOps = new Dictionary<Type, object>
        {
            [typeof(byte)] = new MeasurementArithmeticOperatorUnsignedByte(),
            [typeof(ushort)] = new MeasurementArithmeticOperatorUnsignedShort(),
            [typeof(uint)] = new MeasurementArithmeticOperatorUnsignedInteger(),
            [typeof(ulong)] = new MeasurementArithmeticOperatorUnsignedLong(),
            [typeof(sbyte)] = new MeasurementArithmeticOperatorSignedByte(),
            [typeof(short)] = new MeasurementArithmeticOperatorSignedShort(),
            [typeof(int)] = new MeasurementArithmeticOperatorSignedInteger(),
            [typeof(long)] = new MeasurementArithmeticOperatorSignedLong(),
            [typeof(float)] = new MeasurementArithmeticOperatorSingle(),
            [typeof(double)] = new MeasurementArithmeticOperatorDouble()
        };

        /// <inheritdoc />
        public Type GetSignedType(Type inputValueType)
        {
            // A type absent from the table, such as decimal, throws instead of returning null, so
            // callers never get a null Type back.
            if (!s_signedPromotions.TryGetValue(inputValueType, out var outputValueType))
            {
                throw new InvalidMeasurementOperationException($"{inputValueType} values cannot be made signed.");
            }

            return outputValueType;
        }

        /// <inheritdoc />
        public Type GetFloatingPointType(Type inputValueType)
        {
            // Same lookup as GetSignedType, using the floating-point table.
            if (!s_floatingPointPromotions.TryGetValue(inputValueType, out var outputValueType))
            {
                throw new InvalidMeasurementOperationException($"{inputValueType} values cannot be made rational.");
            }

            return outputValueType;
        }

        /// <inheritdoc />
        public Type GetWidenedType(Type inputValueType)
        {
            // Same lookup as GetSignedType, using the widening table.
            if (!s_wideningPromotions.TryGetValue(inputValueType, out var outputValueType))
            {
                throw new InvalidMeasurementOperationException($"{inputValueType} values cannot be widened.");
            }

            return outputValueType;
        }

        /// <inheritdoc />
        public MeasurementConversionOperator<TValue, TOutputValue> GetConverter<
            TValue,
            TOutputValue>()
            where TValue : struct, IEquatable<TValue>
            where TOutputValue : struct, IEquatable<TOutputValue>
        {
            // The cast holds because the delegate for this key was built from the factory chosen
            // by typeof(TOutputValue) and closed over typeof(TValue).
            return (MeasurementConversionOperator<TValue, TOutputValue>)GetConverter(typeof(TValue), typeof(TOutputValue));
        }

        private Delegate GetConverter(Type inputValueType, Type outputValueType)
        {
            var key = (inputValueType, outputValueType);

            // Cache hits return here without touching reflection.
            if (!m_converters.TryGetValue(key, out var converter))
            {
                // Two threads can both miss and both build a converter; GetOrAdd below keeps
                // whichever was stored first, so every caller ends up with the same instance and
                // the other one is discarded.
                converter = CreateConverter(inputValueType, outputValueType);
                // Null means the input type is not IConvertible or the output type has no factory.
                // Failures are not cached, so each later request for the same pair goes through
                // reflection again and throws again.
                if (converter == null)
                {
                    throw new InvalidMeasurementOperationException($"{inputValueType} values cannot be converted to {outputValueType}.");
                }

                // Returns the stored instance rather than the one just built, in case another
                // thread added this key first.
                converter = m_converters.GetOrAdd(key, converter);
            }

            return converter;
        }

        private Delegate CreateConverter(Type inputValueType, Type outputValueType)
        {
            Delegate converter = null;
            // Both checks are needed: the factories constrain TValue to IConvertible, so
            // MakeGenericMethod would reject a non-convertible input type. For int to double, the
            // name is CreateIConvertibleToDoubleConverter, closed over int.
            if (typeof(IConvertible).IsAssignableFrom(inputValueType) && s_convertibleConverterFactoryNames.TryGetValue(outputValueType, out var methodName))
            {
                // Static and NonPublic match the private static factories; Invoke gets a null
                // target because they are static and an empty argument array because they take no
                // parameters.
                converter = (Delegate)GetType()
                    .GetMethod(methodName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                    .MakeGenericMethod(inputValueType)
                    .Invoke(null, Array.Empty<object>());
            }

            return converter;
        }

        private static MeasurementConversionOperator<TValue, byte> CreateIConvertibleToUnsignedByteConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            // A missing input yields a missing output instead of a default 0.
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // An out-of-range input such as 300 or -1 throws OverflowException here, and
                    // the catch turns it into null.
                    return op.Value.ToByte(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, ushort> CreateIConvertibleToUnsignedShortConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // For example, 70000 or -5 overflows UInt16 and becomes null.
                    return op.Value.ToUInt16(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, uint> CreateIConvertibleToUnsignedIntegerConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // Negative inputs, or values above 4294967295, overflow and become null.
                    return op.Value.ToUInt32(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, ulong> CreateIConvertibleToUnsignedLongConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // Negative inputs overflow and become null, so a long of -1 never wraps to a
                    // large ulong.
                    return op.Value.ToUInt64(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, sbyte> CreateIConvertibleToSignedByteConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // Inputs outside -128 to 127, such as 200, overflow and become null.
                    return op.Value.ToSByte(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, short> CreateIConvertibleToSignedShortConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // Inputs outside -32768 to 32767 overflow and become null.
                    return op.Value.ToInt16(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, int> CreateIConvertibleToSignedIntegerConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // For example, a long of 3000000000 overflows Int32 and becomes null.
                    return op.Value.ToInt32(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, long> CreateIConvertibleToSignedLongConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                try
                {
                    // For example, a ulong above 9223372036854775807 overflows Int64 and becomes
                    // null.
                    return op.Value.ToInt64(s_convertibleConverterFormatProvider);
                }
                catch (OverflowException)
                {
                    return null;
                }
            };
        }

        private static MeasurementConversionOperator<TValue, float> CreateIConvertibleToSingleConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                // Unlike the integer factories, no OverflowException is caught here, so an
                // exception from ToSingle would reach the caller.
                return op.Value.ToSingle(s_convertibleConverterFormatProvider);
            };
        }

        private static MeasurementConversionOperator<TValue, double> CreateIConvertibleToDoubleConverter<TValue>()
            where TValue : struct, IEquatable<TValue>, IConvertible
        {
            return op =>
            {
                if (!op.HasValue)
                {
                    return null;
                }

                // Like the float factory, this has no exception handling around the conversion.
                return op.Value.ToDouble(s_convertibleConverterFormatProvider);
            };
        }

        public IMeasurementArithmeticOperator<TValue> GetArithmeticOperator<TValue>()
            where TValue : struct, IEquatable<TValue>
        {
            // The cast assumes the entry stored under typeof(TValue) implements
            // IMeasurementArithmeticOperator<TValue>; a mismatched entry would throw
            // InvalidCastException here.
            return (IMeasurementArithmeticOperator<TValue>)GetArithmeticOperator(typeof(TValue));
        }

        private object GetArithmeticOperator(Type valueType)
        {
            // Only the ten types in the table are supported; any other type, such as decimal,
            // throws.
            if (!m_arithmeticOps.TryGetValue(valueType, out var op))
            {
                throw new InvalidMeasurementOperationException($"{valueType} values do not support arithmetic operations.");
            }

            return op;
        }
    }
}
