/*
 * Compares numbers of mixed boxed types and looks up the range of each numeric CLR type.
 * GreaterThan, LessThan and Equal convert the second value into the first value's runtime type.
 * They switch to double when an integer meets a fraction, and they settle overflowing conversions
 * by the sign of the second value. The OrEqual forms combine these. Math.Clamp and
 * DataTypeExtensions.MinValue and MaxValue depend on this class.
 */
#nullable enable
namespace Qualefen.Data
{
    public static class Number
    {
        /// <summary>
        /// The table is built on first use, once, under thread-safe publication. It includes char,
        /// which IsNumeric does not count as numeric, and it leaves out bool and decimal, so those
        /// types get null ranges.
        /// </summary>
        private static global::System.Lazy<global::System.Collections.Generic.IReadOnlyDictionary<global::System.Type, (object Min, object Max)>> s_typeToMinMax =
            new global::System.Lazy<global::System.Collections.Generic.IReadOnlyDictionary<global::System.Type, (object Min, object Max)>>(
                () => new global::System.Collections.Generic.Dictionary<global::System.Type, (object Min, object Max)>
                {
                    { typeof(byte), (byte.MinValue, byte.MaxValue) },
                    { typeof(sbyte), (sbyte.MinValue, sbyte.MaxValue) },
                    { typeof(short), (short.MinValue, short.MaxValue) },
                    { typeof(ushort), (ushort.MinValue, ushort.MaxValue) },
                    { typeof(int), (int.MinValue, int.MaxValue) },
                    { typeof(uint), (uint.MinValue, uint.MaxValue) },
                    { typeof(long), (long.MinValue, long.MaxValue) },
                    { typeof(ulong), (ulong.MinValue, ulong.MaxValue) },
                    { typeof(float), (float.MinValue, float.MaxValue) },
                    { typeof(double), (double.MinValue, double.MaxValue) },
                    { typeof(char), (char.MinValue, char.MaxValue) },
                },
                global::System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// A null value has no type and gives false. This overload counts bool as numeric.
        /// </summary>
        public static bool IsNumeric(object? value)
        {
            return IsNumeric(value?.GetType());
        }
        public static bool IsNumeric(object? value, bool allowBoolean)
        {
            return IsNumeric(value?.GetType(), allowBoolean);
        }
        /// <summary>
        /// bool counts as numeric here, while char and decimal do not.
        /// </summary>
        public static bool IsNumeric(global::System.Type? type)
        {
            return type == typeof(bool)
                || type == typeof(byte)
                || type == typeof(sbyte)
                || type == typeof(short)
                || type == typeof(ushort)
                || type == typeof(int)
                || type == typeof(uint)
                || type == typeof(long)
                || type == typeof(ulong)
                || type == typeof(float)
                || type == typeof(double);
        }
        public static bool IsNumeric(global::System.Type? type, bool allowBoolean)
        {
            if(allowBoolean) return IsNumeric(type);
            return type != typeof(bool) && IsNumeric(type);
        }
        public static bool IsInteger(global::System.Type? type)
        {
            return type == typeof(byte)
                || type == typeof(sbyte)
                || type == typeof(short)
                || type == typeof(ushort)
                || type == typeof(int)
                || type == typeof(uint)
                || type == typeof(long)
                || type == typeof(ulong);
        }
        /// <summary>
        /// valueToCompareAgainst is converted to the runtime type of valueToTest. If it does not
        /// fit that type, it lies above or below the whole range, so 5 (int) against 1e20 gives
        /// false and 5 against -1e20 gives true. A fraction against an integer type is compared as
        /// a double, so 5 against 4.6 gives true.
        /// </summary>
        public static bool GreaterThan(object? valueToTest, object? valueToCompareAgainst)
        {
            // A null on either side makes the comparison false, so a null is never greater, less
            // or equal.
            if(valueToTest == null || valueToCompareAgainst == null) return false;
            if(IsInteger(valueToTest.GetType()) && HasFraction(valueToCompareAgainst)) return global::System.Convert.ToDouble(valueToTest) > global::System.Convert.ToDouble(valueToCompareAgainst);
            try
            {
                // The invariant number format makes a string operand parse the same in every
                // culture.
                return ((global::System.IComparable)valueToTest).CompareTo(global::System.Convert.ChangeType(valueToCompareAgainst, valueToTest.GetType(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 0;
            }
            catch(global::System.OverflowException)
            {
                return IsNegative(valueToCompareAgainst);
            }
        }
        public static bool LessThan(object? valueToTest, object? valueToCompareAgainst)
        {
            if(valueToTest == null || valueToCompareAgainst == null) return false;
            if(IsInteger(valueToTest.GetType()) && HasFraction(valueToCompareAgainst)) return global::System.Convert.ToDouble(valueToTest) < global::System.Convert.ToDouble(valueToCompareAgainst);
            // On overflow the result depends on which side of the range the other value lies on.
            try
            {
                return ((global::System.IComparable)valueToTest).CompareTo(global::System.Convert.ChangeType(valueToCompareAgainst, valueToTest.GetType(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) < 0;
            }
            catch(global::System.OverflowException)
            {
                return !IsNegative(valueToCompareAgainst);
            }
        }
        /// <summary>
        /// An integer is never equal to a value with a fraction, so 5 against 5.5 is false. 5
        /// against 5.0 converts 5.0 to int, so the result is true. An overflowing conversion gives
        /// false.
        /// </summary>
        public static bool Equal(object? valueToTest, object? valueToCompareAgainst)
        {
            if(valueToTest == null || valueToCompareAgainst == null) return false;
            if(IsInteger(valueToTest.GetType()) && HasFraction(valueToCompareAgainst)) return false;
            return PerformComparison(() => ((global::System.IComparable)valueToTest).CompareTo(global::System.Convert.ChangeType(valueToCompareAgainst, valueToTest.GetType(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) == 0, false);
        }
        /// <summary>
        /// With the overflow policy above, a value beyond the range makes exactly one of
        /// GreaterThan and LessThan true.
        /// </summary>
        public static bool GreaterThanOrEqual(object? valueToTest, object? valueToCompareAgainst)
        {
            return GreaterThan(valueToTest, valueToCompareAgainst) || Equal(valueToTest, valueToCompareAgainst);
        }
        public static bool LessThanOrEqual(object? valueToTest, object? valueToCompareAgainst)
        {
            return LessThan(valueToTest, valueToCompareAgainst) || Equal(valueToTest, valueToCompareAgainst);
        }
        /// <summary>
        /// The lookup uses the runtime type, so a boxed decimal or bool gives null, as does a null
        /// value.
        /// </summary>
        public static object? GetMinValue(object? value)
        {
            if(value != null) return GetMinValue(value.GetType());
            return null;
        }
        public static object? GetMinValue(global::System.Type type)
        {
            object? result = null;
            if(s_typeToMinMax.Value.TryGetValue(type, out var tuple)) 
            {
                result = tuple.Min;
            }
            return result;
        }
        public static object? GetMaxValue(object? value)
        {
            if(value != null) return GetMaxValue(value.GetType());
            return null;
        }
        public static object? GetMaxValue(global::System.Type type)
        {
            object? result = null;
            if(s_typeToMinMax.Value.TryGetValue(type, out var tuple)) 
            {
                result = tuple.Max;
            }
            return result;
        }
        /// <summary>
        /// Turns an OverflowException from the comparison into overflowResult; other exceptions
        /// propagate. Equal passes false.
        /// </summary>
        private static bool PerformComparison(global::System.Func<bool> doComparison, bool overflowResult = true)
        {
            try
            {
                return doComparison();
            }
            catch(global::System.OverflowException)
            {
                return overflowResult;
            }
        }
        private static bool IsNegative(object value)
        {
            return !(value is char) && global::System.Convert.ToDouble(value, global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat) < 0;
        }
        /// <summary>
        /// Only double, float and decimal can carry a fraction; every other type gives false. 4.6
        /// gives true and 4.0 gives false. NaN gives true because NaN never equals itself, and
        /// infinities give false.
        /// </summary>
        private static bool HasFraction(object value)
        {
            return value switch
            {
                double d => d != global::System.Math.Truncate(d),
                float f => f != global::System.Math.Truncate(f),
                decimal m => m != decimal.Truncate(m),
                _ => false,
            };
        }
    }
}
