/*
 * Index-based helpers for IReadOnlyList: lookup, first/last access, reverse and range enumeration,
 * and binary search over a sorted range. The public BinarySearch and BinarySearchFirst overloads
 * all funnel into BinarySearchInternal. It validates the range through GetEnd and returns either a
 * matching index or the bitwise complement of the insertion point. BinarySearchFirst then steps
 * left past equal neighbours. Reverse and GetRangeEnumerable are iterators, so their argument
 * checks run only when enumeration starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
#pragma warning disable IDE0079 // Remove unnecessary suppression
    [SuppressMessage("Usage", "CA2249:Consider using 'string.Contains' instead of 'string.IndexOf'", Justification = "int.IndexOf is being implemented.")]
#pragma warning restore IDE0079 // Remove unnecessary suppression
    public static class ReadOnlyListExtensions
    {
        public static int IndexOf<T>(this IReadOnlyList<T> roList, T item)
        {
            if (roList == null)
                throw new ArgumentNullException(nameof(roList));

            // Lists with their own IndexOf use it; otherwise the default equality comparer is
            // used, so a null element is compared rather than dereferenced.
            if (roList is IList<T> list)
                return list.IndexOf(item);

            // Linear scan by index; returns -1 when nothing matches, including for an empty list.
            for (var i = 0; i < roList.Count; ++i)
            {
                if (EqualityComparer<T>.Default.Equals(roList[i], item))
                    return i;
            }

            return -1;
        }

        #region Linq-less extension methods (for working in .NET 2.0 space)
        /// <summary>
        /// See <seealso cref="Enumerable.FirstOrDefault{T}(IEnumerable{T})"/>
        /// </summary>
        public static T FirstOrDefault<T>(this IReadOnlyList<T> list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            // An empty list gives default(T), such as null or 0, rather than throwing.
            if (list.Count == 0)
                return default(T);

            return list[0];
        }

        /// <summary>
        /// See <seealso cref="Enumerable.Last{T}(IEnumerable{T})"/>
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if list is empty.</exception>
        public static T Last<T>(this IReadOnlyList<T> list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            int count = list.Count;
            if (count == 0)
                throw new InvalidOperationException("list is empty.");

            return list[count - 1];
        }

        /// <summary>
        /// See <seealso cref="Enumerable.LastOrDefault{T}(IEnumerable{T})"/>
        /// </summary>
        public static T LastOrDefault<T>(this IReadOnlyList<T> list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            int count = list.Count;
            if (count == 0)
                return default(T);

            return list[count - 1];
        }

        /// <summary>
        /// See <seealso cref="Enumerable.Reverse{TSource}(IEnumerable{TSource})"/>
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if list is null.</exception>
        public static IEnumerable<T> Reverse<T>(this IReadOnlyList<T> list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            // Count is read when enumeration starts, so items added before then are included.
            for (int i = list.Count - 1; i >= 0; i--)
                yield return list[i];
        }

        /// <summary>
        /// Convenience method for <see cref="Reverse{T}(IReadOnlyList{T})"/>. Provided to keep
        /// linq-less programming a bit more consistent.
        /// </summary>
        public static IEnumerable<T> InReverse<T>(this IReadOnlyList<T> list)
        {
            return list.Reverse();
        }
        #endregion

        public static IEnumerable<T> GetRangeEnumerable<T>(this IReadOnlyList<T> list, int index, int count)
        {
            // Validation runs at the first MoveNext, not when the method is called; the elements
            // yielded are those in [index, index + count).
            int end = GetEnd(list, index, count);

            for (int i = index; i < end; ++i)
                yield return list[i];
        }

        public static int BinarySearch<T, TK>(this IReadOnlyList<T> list, int index, int count, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            // Null checks for list and comparison happen inside BinarySearchInternal and GetEnd.
            return BinarySearchInternal(list, index, count, key, comparison);
        }

        public static int BinarySearch<T, TK>(this IReadOnlyList<T> list, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            return BinarySearch(list, 0, list.Count, key, comparison);
        }

        public static int BinarySearchFirst<T, TK>(this IReadOnlyList<T> list, int index, int count, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            return BinarySearchFirstInternal(list, index, count, key, comparison);
        }

        public static int BinarySearchFirst<T, TK>(this IReadOnlyList<T> list, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            return BinarySearchFirst(list, 0, list.Count, key, comparison);
        }

        #region Private methods
        /// <summary>
        /// Returns index + count after checking that the half-open range lies within the list. For
        /// example, with Count 5 and index 3, count 2 gives 5, while count 3 throws
        /// ArgumentException.
        /// </summary>
        private static int GetEnd<T>([ValidatedNotNull] IReadOnlyList<T> list, int index, int count)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), "index must be non-negative.");

            if (count < 0)
                throw new ArgumentOutOfRangeException(nameof(count), "count must be non-negative.");

            int end = index + count;
            if (index + count > list.Count)
                throw new ArgumentException("index and count must give a valid range in the list.");

            return end;
        }

        private static int BinarySearchInternal<T, TK>([ValidatedNotNull] IReadOnlyList<T> list, int index, int count, TK key,
                [ValidatedNotNull] HeterogeneousComparison<T, TK> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException(nameof(comparison));

            int end = GetEnd(list, index, count);

            // An empty range holds no candidate, so the complement of end is returned; with index
            // 0 and count 0 that is ~0 = -1.
            if (count == 0)
                return ~end;

            int lowerBound = index;
            // The first and last elements are tested before the loop so that the loop can rely on
            // list[lowerBound] < key < list[upperBound]. A key below the range returns ~index, and
            // one above returns ~end.
            int comparisonResultFirst = comparison(list[lowerBound], key);
            if (comparisonResultFirst == 0)
                return lowerBound;
            if (comparisonResultFirst > 0)
                return ~lowerBound;

            int upperBound = end - 1;
            int comparisonResultLast = comparison(list[upperBound], key);
            if (comparisonResultLast == 0)
                return upperBound;
            if (comparisonResultLast < 0)
                return ~end;

            while (true)
            {
                int delta = upperBound - lowerBound;
                // Adjacent bounds with the key strictly between them mean the key is absent and
                // belongs at upperBound. For example, 1,3,5,7 with key 4 narrows to bounds 1 and 2
                // and returns ~2 = -3.
                if (delta == 1)
                    return ~upperBound;

                // delta is at least 2 here, so adding half of it to lowerBound gives a midpoint
                // strictly between the bounds.
                int current = lowerBound + (delta >> 1);
                int compResult = comparison(list[current], key);

                // Any matching element may be returned here, not necessarily the first of a run of
                // equal ones.
                if (compResult == 0)
                    return current;

                if (compResult < 0)
                    lowerBound = current;
                else
                    upperBound = current;
            }
        }

        private static int BinarySearchFirstInternal<T, TK>(IReadOnlyList<T> list, int index, int count, TK key,
                HeterogeneousComparison<T, TK> comparison)
        {
            int index1 = BinarySearchInternal(list, index, count, key, comparison);

            // A not-found result is negative and never greater than index, so it is returned
            // unchanged. A hit walks left while neighbours compare equal: for example, 1,2,2,2
            // with key 2 first hits index 3 through the last-element check, then walks back to 1.
            while (index1 > index && comparison(list[index1 - 1], key) == 0)
                --index1;

            return index1;
        }

        #endregion
    }
}
