using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
#pragma warning disable IDE0079 // Remove unnecessary suppression
    [SuppressMessage("Usage", "CA2249:Consider using 'string.Contains' instead of 'string.IndexOf'", Justification = "int.IndexOf is being implemented.")]
#pragma warning restore IDE0079 // Remove unnecessary suppression
    public static class ListExtensions
    {
        /// <summary>
        /// Returns <paramref name="source"/> itself if it already implements IReadOnlyList; otherwise
        /// wraps it in a read-only collection.
        /// </summary>
        public static IReadOnlyList<T> AsReadOnlyList<T>(this IList<T> source)
        {
            // The null check sits only on the wrap path, since the as-cast already gives null for
            // a null source.
            return source as IReadOnlyList<T> ?? new System.Collections.ObjectModel.ReadOnlyCollection<T>(source ?? throw new ArgumentNullException(nameof(source)));
        }

        /// <summary>
        /// Shifts the items between the two indexes by one and puts the moved item at newIndex. For
        /// example, moving index 1 to 3 in [a,b,c,d] gives [a,c,d,b]. Count never changes.
        /// </summary>
        public static void Move<T>(this IList<T> list, int oldIndex, int newIndex)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            if (oldIndex < 0 || oldIndex >= list.Count)
                throw new ArgumentOutOfRangeException(nameof(oldIndex));

            if (newIndex < 0 || newIndex >= list.Count)
                throw new ArgumentOutOfRangeException(nameof(newIndex));

            var value = list[oldIndex];

            // Equal indexes skip both loops and write the value back in place.
            if (oldIndex < newIndex)
            {
                for (int index = oldIndex, end = newIndex; index < end; ++index)
                    list[index] = list[index + 1];
            }
            else
            {
                // oldIndex > newIndex
                for (int index = oldIndex, end = newIndex; index > end; --index)
                    list[index] = list[index - 1];
            }

            list[newIndex] = value;
        }

        /// <summary>
        /// Reverses an <see cref="IList{T}"/>, allowing enumeration in reverse order. This method
        /// uses <see cref="AsReadOnlyList{T}(IList{T})"/> and <see cref="ReadOnlyListExtensions.Reverse{T}(IReadOnlyList{T})"/>.
        /// </summary>
        public static IEnumerable<T> Reverse<T>(this IList<T> list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            // Uses the read-only Reverse, which yields lazily by index, so changes to the list
            // during enumeration show through.
            return list.AsReadOnlyList().Reverse();
        }

        /// <summary>
        /// Alias for <see cref="Reverse{T}(IList{T})"/>.
        /// </summary>
        public static IEnumerable<T> InReverse<T>(this IList<T> list)
        {
            return list.Reverse();
        }

        public static IEnumerable<T> GetRangeEnumerable<T>(this IList<T> list, int index, int count)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            // The range is checked when enumeration starts, not when this call is made, because
            // the callee is an iterator.
            return list.AsReadOnlyList().GetRangeEnumerable(index, count);
        }

        public static int BinarySearch<T, TK>(this IList<T> list, int index, int count, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            return list.AsReadOnlyList().BinarySearch(index, count, key, comparison);
        }

        /// <summary>
        /// Searches <paramref name="list"/> for <paramref name="key"/> with the specified
        /// comparison rule.
        /// See <see cref="ReadOnlyListExtensions.BinarySearch{T, TK}(IReadOnlyList{T}, TK, HeterogeneousComparison{T, TK})"/>.
        /// </summary>
        /// <param name="comparison">Negative number if entry is less than key, positive if greater
        /// than key, and 0 if equal to key.</param>
        public static int BinarySearch<T, TK>(this IList<T> list, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            return BinarySearch(list, 0, list.Count, key, comparison);
        }

        /// <summary>
        /// The key must be ordered in the same way as the list.
        /// Returns the index of the first item in range [index, index + count) that compares equal to key.
        /// Negative value if the value is not present. Similar to Array.BinarySearch(Array, Int32, Int32, Object, IComparer),
        /// except it makes sure to return the first item that compares equal to the key.
        /// See <see cref="ReadOnlyListExtensions.BinarySearch{T, TK}(IReadOnlyList{T}, int, int, TK, HeterogeneousComparison{T, TK})"/>.
        /// </summary>
        /// <param name="comparison">Negative number if entry is less than key, positive if greater
        /// than key, and 0 if equal to key.</param>
        public static int BinarySearchFirst<T, TK>(this IList<T> list, int index, int count, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            return list.AsReadOnlyList().BinarySearchFirst(index, count, key, comparison);
        }

        /// <summary>
        /// The key must be ordered in the same way as the list.
        /// Returns the index of the first item in range [index, index + count) that compares equal to key.
        /// Negative value if the value is not present. Similar to Array.BinarySearch(Array, Int32, Int32, Object, IComparer),
        /// except it makes sure to return the first item that compares equal to the key.
        /// See <see cref="ReadOnlyListExtensions.BinarySearch{T, TK}(IReadOnlyList{T}, TK, HeterogeneousComparison{T, TK})"/>.
        /// </summary>
        /// <param name="comparison">Negative number if entry is less than key, positive if greater
        /// than key, and 0 if equal to key.</param>
        public static int BinarySearchFirst<T, TK>(this IList<T> list, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            return BinarySearchFirst(list, 0, list.Count, key, comparison);
        }
    }
}
