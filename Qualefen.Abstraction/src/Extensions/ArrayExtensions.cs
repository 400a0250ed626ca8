using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

#nullable enable

namespace Qualefen.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Returns a new array with the same shape as the input array, but with each element transformed by the given function.
        /// </summary>
        /// <typeparam name="TIn">Element type of the input array.</typeparam>
        /// <typeparam name="TOut">Type returned by the function.</typeparam>
        /// <param name="array">Input array.</param>
        /// <param name="function">Function to apply to each element of the array.</param>
        /// <returns>A new array with the same shape as the input array, but with each element transformed by the given function.</returns>
        /// <exception cref="ArgumentNullException">If either parameter is null.</exception>
        /// <exception cref="ArgumentException">If the function cannot be applied to the array.</exception>
        public static Array Apply<TIn, TOut>(this Array array, Func<TIn, TOut> function)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            if (function is null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            // The element type must equal TIn exactly; a derived or assignable type is rejected.
            if (array.GetType().GetElementType() != typeof(TIn))
            {
                throw new ArgumentException("Function cannot be applied to array.", nameof(function));
            }

            // Example: a 2x3 int array with Func<int,string> gives a 2x3 string array.
            Array output = Array.CreateInstance(typeof(TOut), array.GetShape().ToArray());
            // Elements are read and written one at a time through boxed GetValue and SetValue,
            // which is slow on large arrays.
            array.ForEach((TIn element, int[] indices) => output.SetValue(function(element), indices));

            return output;
        }

        /// <summary>
        /// Creates an empty array with the same shape and element type as the input array.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <returns>An empty array with the same shape and element type as the input array.</returns>
        /// <exception cref="ArgumentNullException">If the input array is null.</exception>
        public static Array CreateEmptyDuplicate(this Array array)
        {
            // Validation
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // The copy has the same lengths but all elements at default; lower bounds are not
            // carried over.
            return Array.CreateInstance(array.GetType().GetElementType()!, array.GetShape().ToArray());
        }

        /// <summary>
        /// Applies the given action to each element of the array.
        /// </summary>
        /// <typeparam name="T">Element type of the array.</typeparam>
        /// <param name="array">Input array.</param>
        /// <param name="action">Action to apply to each element of the array.</param>
        /// <exception cref="ArgumentNullException">If either parameter is null.</exception>
        /// <exception cref="ArgumentException">If the action cannot be applied to the array.</exception>
        public static void ForEach<T>(this Array array, Action<T, int[]> action)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            if (action is null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // Exact element type match is required, so an object action on a string array throws.
            if (array.GetType().GetElementType() != typeof(T))
            {
                throw new ArgumentException("Action cannot be applied to array.", nameof(action));
            }

            // Indices are visited row-major, with the last dimension changing fastest.
            foreach (int[] indices in array.EnumerateIndices())
            {
                action((T)array.GetValue(indices)!, indices);
            }
        }

        /// <summary>
        /// Reshapes the given array to the specified shape.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <param name="newShape">Shape to reshape the array to.</param>
        /// <returns>A new array with the specified shape.</returns>
        /// <exception cref="ArgumentNullException">If either parameter is null.</exception>
        /// <exception cref="ArgumentException">If the shape of the reshaped array does not match the original array.</exception>
        public static Array Reshape(this Array array, int[] newShape)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            if (newShape is null)
            {
                throw new ArgumentNullException(nameof(newShape));
            }

            // Example: shape {2,3,4} gives 24 elements. An empty shape multiplies to 1, and the
            // product can overflow int without error.
            int newLength = newShape.Aggregate(1, (a, b) => a * b);
            if (array.Length != newLength)
            {
                throw new ArgumentException("Array length mismatch. newShape must have the same number of elements as array.", nameof(newShape));
            }

            Array newArray = Array.CreateInstance(array.GetType().GetElementType()!, newShape);

            // Zip the output array indexes with the input array indexes.
            foreach ((int[] outputIndices, int[] inputIndices) in newArray.EnumerateIndices().Zip(array.EnumerateIndices(), (o, i) => (o, i)))
            {
                object value = array.GetValue(inputIndices)!;
                newArray.SetValue(value, outputIndices);
            }

            return newArray;
        }

        /// <summary>
        /// Reshape the input array to the given shape by copying its raw memory.
        /// </summary>
        /// <typeparam name="T">Expected element type of the array.</typeparam>
        /// <param name="array">Input array.</param>
        /// <param name="newShape">Shape to reshape the array to.</param>
        /// <returns>A new array with the specified shape.</returns>
        /// <exception cref="ArgumentNullException">If either parameter is null.</exception>
        /// <exception cref="ArgumentException">If the shape of the reshaped array does not match the original array.</exception>
        public static Array Reshape<T>(this Array array, int[] newShape) where T : unmanaged
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            if (array.GetType().GetElementType() != typeof(T))
            {
                throw new ArgumentException("Array type does not match T.", nameof(array));
            }

            if (newShape is null)
            {
                throw new ArgumentNullException(nameof(newShape));
            }

            int newLength = newShape.Aggregate(1, (a, b) => a * b);
            if (array.Length != newLength)
            {
                throw new ArgumentException("Array length mismatch. newShape must have the same number of elements as array.", nameof(newShape));
            }

            // The byte count is the managed byte length of the array; example: 6 ints give 24 bytes.
            int byteLength = Buffer.ByteLength(array);

            Array newArray = Array.CreateInstance(typeof(T), newShape);
            // BlockCopy works only on primitive element arrays, so other unmanaged structs throw
            // here despite the constraint.
            Buffer.BlockCopy(array, 0, newArray, 0, byteLength);

            return newArray;
        }

        /// <summary>
        /// Gets an enumerable that represents the shape of the given array.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <returns>An enumerable that represents the shape of the given array.</returns>
        /// <exception cref="ArgumentNullException">If the input array is null.</exception>
        public static IEnumerable<int> GetShape(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Return the length for each array dimension.
            return Enumerable.Range(0, array.Rank).Select(dim => array.GetLength(dim));
        }

        /// <summary>
        /// Enumerates over all possible combinations of indices for the given array shape.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <exception cref="ArgumentNullException">If the input array is null.</exception>
        /// <returns>An enumerable that represents the shape of the given array.</returns>
        public static IEnumerable<int[]> EnumerateIndices(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Get the shape of the array as an array.
            int[] shape = array.GetShape().ToArray();

            // Initialize the enumerable with the indices for the first dimension.
            IEnumerable<IEnumerable<int>> enumerable = Enumerable.Range(0, shape[0]).Select(idx => new[] { idx });

            // For each remaining dimension, combine the indices with the indices for that dimension.
            for (int i = 1; i < shape.Length; i++)
            {
                int dimShape = shape[i];
                // dimShape is copied to a local so each lambda keeps its own dimension length
                // instead of the loop variable's last value.
                enumerable = enumerable.SelectMany(indices => Enumerable.Range(0, dimShape).Select(idx => indices.Concat(new[] { idx })));
            }

            // Return the final enumerable.
            return enumerable.Select(indices => indices.ToArray());
        }

        /// <summary>
        /// Flattens the input array into a one-dimensional array.
        /// </summary>
        /// <typeparam name="T">Expected type of the array elements.</typeparam>
        /// <param name="array">Input array.</param>
        /// <returns>The flattened array.</returns>
        /// <exception cref="ArgumentNullException">If the input array is null.</exception>
        /// <exception cref="ArgumentException">If the array does not match expected type.</exception>
        public static T[] Flatten<T>(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Optimize the case where the array is already one-dimensional.
            if (array.GetType() == typeof(T[]))
            {
                // The same instance is returned, not a copy; writes to the result change the
                // input.
                return (T[])array;
            }

            // Type can be optimized.
            if (array.GetType().GetElementType() == typeof(T))
            {
                // Cast over a multi-dimensional array follows row-major order.
                return array.Cast<T>().ToArray();
            }

            throw new ArgumentException("Cannot flatten array. Type mismatch.", nameof(array));
        }

        /// <summary>
        /// Flattens the input array into a one-dimensional array.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <returns>The flattened array.</returns>
        /// <exception cref="ArgumentNullException">If the input array is null.</exception>
        public static Array Flatten(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Optimize the case where the array is already one-dimensional.
            if (array.Rank == 1)
            {
                // A one-dimensional input is returned itself, uncopied.
                return array;
            }

            // Reshape the input array into a one-dimensional array.
            return array.Reshape(new[] { array.Length });
        }

        /// <summary>
        /// Enumerates the elements of the given array with their indices.
        /// </summary>
        /// <typeparam name="T">Type of the elements in the array.</typeparam>
        /// <param name="array">The input array.</param>
        /// <returns>An enumerable containing the elements of the array along with their indices.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="array"/> is null.</exception>
        /// <exception cref="ArgumentException">The type of the array does not match the expected type.</exception>
        public static IEnumerable<(T element, int[] index)> GetElements<T>(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Unlike ForEach, any element type assignable to T is accepted, so object works for
            // every array.
            if (!typeof(T).IsAssignableFrom(array.GetType().GetElementType()))
            {
                throw new ArgumentException("Array type does not match T.", nameof(array));
            }

            // Lazy: values are read when enumerated, so later writes to the array show through.
            return array.EnumerateIndices().Select(i => ((T)array.GetValue(i)!, i));
        }

        /// <summary>
        /// Enumerates the elements of the given array with their indices.
        /// </summary>
        /// <param name="array">The input array.</param>
        /// <returns>An enumerable containing the elements of the array along with their indices.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="array"/> is null.</exception>
        public static IEnumerable<(object element, int[] index)> GetElements(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            return array.EnumerateIndices().Select(i => (array.GetValue(i)!, i));
        }

        /// <summary>
        /// Converts the given array to a byte array.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <returns>A read-only list with the byte values.</returns>
        /// <exception cref="ArgumentNullException">If the input array is null.</exception>
        public static IReadOnlyList<byte> ToByteArray(this Array array)
        {
            // Validations
            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // If the array is already one-dimensional, we can just cast it.
            if (array.GetType() == typeof(byte[]))
            {
                // The same instance is returned, so the list shares storage with the input.
                return (byte[])array;
            }

            // If the array is of the same type, we can just cast it.
            if (array.GetType().GetElementType() == typeof(byte))
            {
                return array.Cast<byte>().ToArray();
            }

            // For all other types, we use a generic method.
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);

            try
            {
                // Buffer.ByteLength also requires primitive elements. Bytes follow machine byte
                // order; example: an int[2] gives 8 bytes.
                int size = Buffer.ByteLength(array);
                byte[] output = new byte[size];

                Marshal.Copy(handle.AddrOfPinnedObject(), output, 0, size);

                return output;
            }
            finally
            {
                // Released in finally so a failed copy never leaves the array pinned.
                handle.Free();
            }
        }
    }
}
