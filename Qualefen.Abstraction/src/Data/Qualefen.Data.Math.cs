/*
 * Numeric helpers: angle conversion, tolerant float comparison, clamping, min and max, stepping to
 * the neighbouring double, softmax, argmax over lists and multi-dimensional arrays, sigmoid,
 * median and a non-negative modulo. The object overload of Clamp relies on Number's mixed-type
 * comparisons. The axis form of ArgMax uses the flat ArgMax for rank-1 input, and both array forms
 * walk elements through ArrayExtensions.GetElements. Inputs are not modified; list results are new
 * arrays.
 */
#nullable enable
namespace Qualefen.Data
{
    public static class Math
    {
        public static double DegreesToRadians(double degrees)
        {
            // The constant is pi / 180.
            return degrees * 0.017453292519943295;
        }
        public static double RadiansToDegrees(double radians)
        {
            // The constant is 180 / pi.
            return radians * 57.29577951308232;
        }
        /// <summary>
        /// The tolerance is the larger of the relative tolerance scaled by the larger magnitude and
        /// the absolute tolerance. For 1000 and 1000.0000005 the tolerance is about 1e-6 and the
        /// gap 5e-7, so the result is true. Near zero the relative part vanishes, so 0 against
        /// 1e-12 is false unless absoluteTolerance is raised.
        /// </summary>
        public static bool IsClose(double a, double b, double relativeTolerance = 1e-09, double absoluteTolerance = 0d)
        {
            var tolerance = global::System.Math.Max(relativeTolerance * global::System.Math.Max(global::System.Math.Abs(a), global::System.Math.Abs(b)), absoluteTolerance);
            return global::System.Math.Abs(a - b) <= tolerance;
        }
        /// <summary>
        /// The lower limit is checked first, so when the limits are inverted a value below the
        /// lower limit still returns the lower limit.
        /// </summary>
        public static T Clamp<T>(T value, T lowerLimit, T upperLimit) where T : global::System.IComparable<T>
        {
            if(value.CompareTo(lowerLimit) < 0) return lowerLimit;
            if(value.CompareTo(upperLimit) > 0) return upperLimit;
            return value;
        }
        /// <summary>
        /// Comparisons go through Number, which converts each limit to the value's runtime type.
        /// The limit returned keeps its own type: Clamp(5, 0L, 3.5) compares 5 with 3.5 as doubles
        /// and returns the double 3.5.
        /// </summary>
        public static object Clamp(object value, object lowerLimit, object upperLimit)
        {
            if(value == null) throw new global::System.ArgumentNullException(nameof(value));
            if(!(value is global::System.IComparable)) throw new global::System.NotSupportedException("value does not implement IComparable.");
            if(lowerLimit == null) throw new global::System.ArgumentNullException(nameof(lowerLimit));
            if(!(lowerLimit is global::System.IComparable)) throw new global::System.NotSupportedException("lowerLimit does not implement IComparable.");
            if(upperLimit == null) throw new global::System.ArgumentNullException(nameof(upperLimit));
            if(!(upperLimit is global::System.IComparable)) throw new global::System.NotSupportedException("upperLimit does not implement IComparable.");
            if(global::Qualefen.Data.Number.LessThan(value, lowerLimit)) return lowerLimit;
            if(global::Qualefen.Data.Number.GreaterThan(value, upperLimit)) return upperLimit;
            return value;
        }
        /// <summary>
        /// Empty input is rejected up front with ArgumentException; LINQ would otherwise throw its
        /// own exception.
        /// </summary>
        public static T Max<T>(params T[] comparables) where T : global::System.IComparable<T>
        {
            if(comparables == null) throw new global::System.ArgumentNullException(nameof(comparables));
            if(comparables.Length == 0) throw new global::System.ArgumentException("Must have at least one item", nameof(comparables));
            return global::System.Linq.Enumerable.Max(comparables);
        }
        public static T Min<T>(params T[] comparables) where T : global::System.IComparable<T>
        {
            if(comparables == null) throw new global::System.ArgumentNullException(nameof(comparables));
            if(comparables.Length == 0) throw new global::System.ArgumentException("Must have at least one item", nameof(comparables));
            return global::System.Linq.Enumerable.Min(comparables);
        }
        /// <summary>
        /// For finite non-zero doubles, adjacent values have adjacent 64-bit patterns. Adding one
        /// moves a positive value up, and subtracting one moves a negative value toward zero. Both
        /// zeros step to double.Epsilon. For example, 1.0 becomes 1.0000000000000002.
        /// </summary>
        public static double NextUp(double start)
        {
            if(double.IsNaN(start) || double.IsPositiveInfinity(start)) return start;
            if(start == 0d) return double.Epsilon;
            return global::System.BitConverter.Int64BitsToDouble(global::System.BitConverter.DoubleToInt64Bits(start) + (start > 0d ? 1 : -1));
        }
        /// <summary>
        /// This mirrors NextUp: zero steps to -double.Epsilon, and positive values lose one from
        /// their bit pattern.
        /// </summary>
        public static double NextDown(double start)
        {
            if(double.IsNaN(start) || double.IsNegativeInfinity(start)) return start;
            if(start == 0d) return -double.Epsilon;
            return global::System.BitConverter.Int64BitsToDouble(global::System.BitConverter.DoubleToInt64Bits(start) - (start > 0d ? 1 : -1));
        }
        /// <summary>
        /// Subtracting the maximum first makes the largest exponent exp(0) = 1, so large inputs do
        /// not overflow. For [1000, 1001] this gives [e^-1, 1] / (1 + e^-1), about [0.269, 0.731].
        /// Empty input returns an empty array.
        /// </summary>
        public static global::System.Collections.Generic.IReadOnlyList<float> Softmax(global::System.Collections.Generic.IReadOnlyList<float> input)
        {
            if(input == null) throw new global::System.ArgumentNullException(nameof(input));
            if(input.Count == 0) return global::System.Array.Empty<float>();
            var max = global::System.Linq.Enumerable.Max(input);
            var exponents = new float[input.Count];
            for(var i = 0; i < input.Count; i += 1)
            {
                exponents[i] = (float)global::System.Math.Exp(input[i] - max);
            }
            var sum = global::System.Linq.Enumerable.Sum(exponents);
            for(var i = 0; i < input.Count; i += 1)
            {
                exponents[i] = exponents[i] / sum;
            }
            return exponents;
        }
        /// <summary>
        /// This is the same algorithm as the float overload, in double precision.
        /// </summary>
        public static global::System.Collections.Generic.IReadOnlyList<double> Softmax(global::System.Collections.Generic.IReadOnlyList<double> input)
        {
            if(input == null) throw new global::System.ArgumentNullException(nameof(input));
            if(input.Count == 0) return global::System.Array.Empty<double>();
            var max = global::System.Linq.Enumerable.Max(input);
            var exponents = new double[input.Count];
            for(var i = 0; i < input.Count; i += 1)
            {
                exponents[i] = (double)global::System.Math.Exp(input[i] - max);
            }
            var sum = global::System.Linq.Enumerable.Sum(exponents);
            for(var i = 0; i < input.Count; i += 1)
            {
                exponents[i] = exponents[i] / sum;
            }
            return exponents;
        }
        /// <summary>
        /// The comparison is strict, so ties keep the earliest index: [3, 7, 7] gives 1. Starting
        /// at index 0 only compares the first element with itself.
        /// </summary>
        public static int ArgMax<T>(global::System.Collections.Generic.IReadOnlyList<T> input) where T : global::System.IComparable<T>
        {
            if(input == null) throw new global::System.ArgumentNullException(nameof(input));
            if(input.Count == 0) throw new global::System.ArgumentException("Must have at least one item.", nameof(input));
            var max = input[0];
            var maxIndex = 0;
            for(var i = 0; i < input.Count; i += 1)
            {
                var current = input[i];
                if(current.CompareTo(max) > 0)
                {
                    max = current;
                    maxIndex = i;
                }
            }
            return maxIndex;
        }
        /// <summary>
        /// Returns one index per dimension for the largest element over the whole array. The
        /// running maximum starts at the element whose indices are all zero. Only a strictly larger
        /// element replaces it, so among equal maxima the first in GetElements order wins.
        /// </summary>
        public static global::System.Collections.Generic.IReadOnlyList<int> ArgMax(global::System.Array array)
        {
            if(array == null) throw new global::System.ArgumentNullException(nameof(array));
            if(array.Length == 0) throw new global::System.ArgumentException("Must have at least one item.", nameof(array));
            var type = array.GetType().GetElementType();
            if(!typeof(global::System.IComparable).IsAssignableFrom(type)) throw new global::System.ArgumentException("Array type must be IComparable.", nameof(array));
            var max = array.GetValue(global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Repeat(0, array.Rank))) as global::System.IComparable;
            var maxIndices = new int[array.Rank];
            foreach(var (element, indices) in global::Qualefen.Extensions.ArrayExtensions.GetElements<global::System.IComparable>(array)) 
            {
                var cast = element as global::System.IComparable;
                if(cast!.CompareTo(max) > 0) 
                {
                    max = cast;
                    maxIndices = indices;
                }
            }
            return maxIndices;
        }
        /// <summary>
        /// Reduces along one axis: the result has the array's other dimensions and holds, for each
        /// position, the index along the axis where the maximum lies. For a 2x3 array and axis 1,
        /// the result has length 2, giving each row's column of its maximum. Rank-1 input returns a
        /// one-element int array.
        /// </summary>
        public static global::System.Array ArgMax(global::System.Array array, int axis)
        {
            if(array == null) throw new global::System.ArgumentNullException(nameof(array));
            if(array.Length == 0) throw new global::System.ArgumentException("Must have at least one item.", nameof(array));
            if(axis >= array.Rank) throw new global::System.ArgumentOutOfRangeException(nameof(axis), "Must be less than the array rank.");
            if(array.Rank == 1) return global::System.Linq.Enumerable.ToArray(ArgMax(array));
            var type = array.GetType().GetElementType();
            if(!typeof(global::System.IComparable).IsAssignableFrom(type)) throw new global::System.ArgumentException("Array type must be IComparable.", nameof(array));
            var arraySizeWithoutAxis = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Where(global::System.Linq.Enumerable.Range(0, array.Rank), x => x != axis), x => array.GetLength(x)));
            // Each slot of the buffer starts as null (a null Nullable for value types), and any
            // non-null IComparable compares above null, so the first element in each slice always
            // becomes that slice's starting maximum.
            var maxBuffer = global::System.Array.CreateInstance(type.IsValueType ? typeof(global::System.Nullable<>).MakeGenericType(type) : type, arraySizeWithoutAxis);
            var maxIndicesBuffer = global::System.Array.CreateInstance(typeof(int), arraySizeWithoutAxis);
            foreach(var (element, indices) in global::Qualefen.Extensions.ArrayExtensions.GetElements<global::System.IComparable>(array)) 
            {
                // Dropping the axis coordinate maps every element on the same line along the axis
                // to one buffer slot.
                var bufferIndex = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Where(global::System.Linq.Enumerable.Range(0, array.Rank), x => x != axis), x => indices[x]));
                var elementCast = element as global::System.IComparable;
                var bufferValue = maxBuffer.GetValue(bufferIndex) as global::System.IComparable;
                // The comparison is strict, so ties keep the first index along the axis in
                // visiting order.
                if(elementCast!.CompareTo(bufferValue) > 0) 
                {
                    maxBuffer.SetValue(elementCast, bufferIndex);
                    maxIndicesBuffer.SetValue(indices[axis], bufferIndex);
                }
            }
            return maxIndicesBuffer;
        }
        /// <summary>
        /// Maps any input into the range 0 to 1, with Sigmoid(0) = 0.5.
        /// </summary>
        public static double Sigmoid(double input)
        {
            return 1d / (1d + global::System.Math.Exp(-input));
        }
        /// <summary>
        /// Gives the Euclidean length of (a, b), so (3, 4) gives 5.
        /// </summary>
        public static double VectorNorm2D(double a, double b)
        {
            return global::System.Math.Sqrt(a * a + b * b);
        }
        /// <summary>
        /// bool passes the unmanaged constraint but is refused by the numeric check, which runs
        /// before the null check. The input is copied into a list and sorted, so it is enumerated
        /// once and left unchanged. For an even count, the two middle values are averaged: [4, 1,
        /// 3, 2] sorts to [1, 2, 3, 4], and (3 + 2) / 2 gives 2.5.
        /// </summary>
        public static double Median<T>(global::System.Collections.Generic.IEnumerable<T> input) where T : unmanaged
        {
            if(!global::Qualefen.Data.Number.IsNumeric(typeof(T), false)) throw new global::System.NotSupportedException("Type is not numeric.");
            if(input == null) throw new global::System.ArgumentNullException(nameof(input));
            var sorted = new global::System.Collections.Generic.List<T>(input);
            if(sorted.Count == 0) throw new global::System.ArgumentException("Input must have at least one element.", nameof(input));
            sorted.Sort();
            var count = sorted.Count;
            var middle = count / 2;
            if(count % 2 == 0)
            {
                var upper = global::System.Convert.ToDouble(sorted[middle], global::System.Globalization.CultureInfo.InvariantCulture);
                var lower = global::System.Convert.ToDouble(sorted[middle - 1], global::System.Globalization.CultureInfo.InvariantCulture);
                return (upper + lower) / 2d;
            }
            return global::System.Convert.ToDouble(sorted[middle], global::System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// The % operator keeps the sign of a, so a negative remainder is shifted by one modulus.
        /// For a positive modulus the result lies in [0, modulus): Mod(-1, 360) gives -1 + 360 =
        /// 359.
        /// </summary>
        public static double Mod(double a, double modulus)
        {
            var result = a % modulus;
            if(result >= 0) return result;
            return result + modulus;
        }
    }
}
