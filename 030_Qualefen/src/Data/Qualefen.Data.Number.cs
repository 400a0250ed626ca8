#nullable enable
namespace Qualefen.Data
{
    public static class Number
    {
        /// <summary>
        /// Built on first use under a lock, so concurrent first calls share a single dictionary.
        /// Each entry holds the bounds boxed in their own type.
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

        public static bool IsNumeric(object? value)
        {
            return IsNumeric(value?.GetType());
        }
        public static bool IsNumeric(object? value, bool allowBoolean)
        {
            return IsNumeric(value?.GetType(), allowBoolean);
        }
        /// <summary>
        /// Counts bool as numeric, but not decimal or char. A null type gives false.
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
        /// <summary>
        /// The one-argument overload admits bool, so when booleans are not allowed, bool has to be
        /// excluded explicitly here.
        /// </summary>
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
        /// fit that type, the comparison returns true, for example 5 (int) against 1e20. A value
        /// below the range also gives true, for example 5 against -1e20.
        /// </summary>
        public static bool GreaterThan(object? valueToTest, object? valueToCompareAgainst)
        {
            if(valueToTest == null || valueToCompareAgainst == null) return false;
            return PerformComparison(() => ((global::System.IComparable)valueToTest).CompareTo(global::System.Convert.ChangeType(valueToCompareAgainst, valueToTest.GetType(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 0, true);
        }
        public static bool LessThan(object? valueToTest, object? valueToCompareAgainst)
        {
            if(valueToTest == null || valueToCompareAgainst == null) return false;
            // Overflow gives true here as well, whichever side of the range the other value lies
            // on.
            return PerformComparison(() => ((global::System.IComparable)valueToTest).CompareTo(global::System.Convert.ChangeType(valueToCompareAgainst, valueToTest.GetType(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) < 0, true);
        }
        public static bool Equal(object? valueToTest, object? valueToCompareAgainst)
        {
            if(valueToTest == null || valueToCompareAgainst == null) return false;
            // A value that overflows the conversion cannot be equal, so overflow gives false.
            return PerformComparison(() => ((global::System.IComparable)valueToTest).CompareTo(global::System.Convert.ChangeType(valueToCompareAgainst, valueToTest.GetType(), global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) == 0, false);
        }
        /// <summary>
        /// With the overflow policy above, GreaterThan and LessThan can both be true for the same
        /// pair of values.
        /// </summary>
        public static bool GreaterThanOrEqual(object? valueToTest, object? valueToCompareAgainst)
        {
            return GreaterThan(valueToTest, valueToCompareAgainst) || Equal(valueToTest, valueToCompareAgainst);
        }
        public static bool LessThanOrEqual(object? valueToTest, object? valueToCompareAgainst)
        {
            return LessThan(valueToTest, valueToCompareAgainst) || Equal(valueToTest, valueToCompareAgainst);
        }
        public static object? GetMinValue(object? value)
        {
            if(value != null) return GetMinValue(value.GetType());
            return null;
        }
        /// <summary>
        /// Types not in the table, such as decimal or string, give null.
        /// </summary>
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
        /// Only OverflowException is caught. InvalidCastException, FormatException and a failed
        /// cast to IComparable still reach the caller.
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
    }
}
