/*
 * Sequence helpers for index lookup, grouping adjacent elements, count probing, async dictionary
 * building, order checks, min/max search and merging two sorted sequences. Lookups and counts
 * first try the list or collection interfaces the source implements, and walk the sequence only
 * when none applies. GroupAdjacentBy and Merge are iterators, so their argument checks run only
 * when enumeration begins. The async dictionary builders report argument errors through the
 * returned task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.CompilerServices;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
#pragma warning disable IDE0079 // Remove unnecessary suppression
    [SuppressMessage("Usage", "CA2249:Consider using 'string.Contains' instead of 'string.IndexOf'", Justification = "int.IndexOf is being implemented.")]
#pragma warning restore IDE0079 // Remove unnecessary suppression
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the zero-based position of the first element equal to item, or -1 when none
        /// matches, including for an empty sequence.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> enumerable, T item)
        {
            if (enumerable == null)
                throw new ArgumentNullException(nameof(enumerable));

            // An IList answers with its own IndexOf; a read-only list goes to
            // ReadOnlyListExtensions.IndexOf, which scans by index.
            if (enumerable is IList<T> list)
                return list.IndexOf(item);

            if (enumerable is IReadOnlyList<T> roList)
                return roList.IndexOf(item);

            IEnumerator<T> iEnumerator = enumerable.GetEnumerator();
            int index = 0;
            while (iEnumerator.MoveNext())
            {
                // The default equality comparer is used, so a null element in the sequence is
                // compared rather than dereferenced.
                if (EqualityComparer<T>.Default.Equals(iEnumerator.Current, item))
                    return index;
                ++index;
            }

            return -1;
        }

        /// <summary>
        /// Non-generic counterpart: an IList answers directly; otherwise elements are scanned in
        /// order, and -1 means no match.
        /// </summary>
        public static int IndexOf(this IEnumerable enumerable, object item)
        {
            if (enumerable == null)
                throw new ArgumentNullException(nameof(enumerable));

            if (enumerable is IList list)
                return list.IndexOf(item);

            IEnumerator iEnumerator = enumerable.GetEnumerator();
            int index = 0;
            while (iEnumerator.MoveNext())
            {
                // The static Equals is used, so a null element is compared rather than dereferenced.
                if (Equals(iEnumerator.Current, item))
                    return index;
                ++index;
            }

            return -1;
        }

        /// <summary>
        /// Splits the source into runs in which each element passes predicate(previous, current)
        /// against its immediate predecessor. For example, 1,2,3,7,8 with (a,b)=&gt;b==a+1 yields
        /// [1,2,3] and [7,8]. An empty source yields no groups.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> GroupAdjacentBy<T>(this IEnumerable<T> source,
            Func<T, T, bool> predicate)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            using (var enumerator = source.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    List<T> list = new List<T> { enumerator.Current };
                    T previous = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        // The predicate sees the last element, not the group's first, so a chain
                        // of small steps can form one long group.
                        if (predicate(previous, enumerator.Current))
                        {
                            list.Add(enumerator.Current);
                        }
                        else
                        {
                            yield return list;
                            // A fresh list is started rather than cleared, because the list just
                            // yielded now belongs to the caller.
                            list = new List<T> { enumerator.Current };
                        }
                        previous = enumerator.Current;
                    }
                    yield return list;
                }
            }
        }

        /// <summary>
        /// Gets the number of elements of this sequence or, if the sequence doesn't implement
        /// either <see cref="ICollection{T}"/> or <see cref="IReadOnlyCollection{T}"/>, returns
        /// <paramref name="fallbackValue"/>.
        /// </summary>
        /// <param name="fallbackValue">Value returned when <paramref name="source"/> does not
        /// implement <see cref="ICollection{T}"/> or <see cref="IReadOnlyCollection{T}"/>.</param>
        public static int TryCount<T>(this IEnumerable<T> source, int fallbackValue = 0)
        {
            // Checks the generic collection interfaces first, then non-generic ICollection.
            // Nothing is enumerated, so a lazy sequence gets fallbackValue (0 by default).
            if (source is ICollection<T> collection)
                return collection.Count;

            if (source is IReadOnlyCollection<T> roCollection)
                return roCollection.Count;

            if (source is ICollection genericCollection)
                return genericCollection.Count;

            return fallbackValue;
        }


        public static async Task<Dictionary<TKey, TValue>> ToDictionaryAsync<TInput, TKey, TValue>(
                this IEnumerable<TInput> source, Func<TInput, TKey> keySelector,
                Func<TInput, Task<TValue>> asyncValueSelector)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (keySelector == null)
                throw new ArgumentNullException(nameof(keySelector));

            if (asyncValueSelector == null)
                throw new ArgumentNullException(nameof(asyncValueSelector));

            // TryCount presizes the dictionary when the source knows its count; otherwise it
            // starts at capacity 0.
            var result = new Dictionary<TKey, TValue>(source.TryCount());

            // Values are awaited one at a time in source order, so each selector call starts only
            // after the previous value has completed.
            foreach (var item in source)
            {
                var key = keySelector(item);
                var value = await asyncValueSelector(item).ConfigureAwait(false);
                // Add throws ArgumentException on a duplicate key, which faults the returned task.
                result.Add(key, value);
            }
            return result;
        }

        public static async Task<ConcurrentDictionary<TKey, TValue>> ToConcurrentDictionaryAsync<TInput, TKey, TValue>(
                this IEnumerable<TInput> source, Func<TInput, TKey> keySelector,
                Func<TInput, Task<TValue>> asyncValueSelector)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (keySelector == null)
                throw new ArgumentNullException(nameof(keySelector));

            if (asyncValueSelector == null)
                throw new ArgumentNullException(nameof(asyncValueSelector));

            var result = new ConcurrentDictionary<TKey, TValue>();

            // PLINQ runs the key selector and starts every value task across worker threads;
            // WhenAll then waits for the continuations that store the results.
            await Task.WhenAll(
                source.AsParallel()
                    .Select(c =>
                    {
                        var key = keySelector(c);
                        // Each value is stored when its task finishes, so insertion follows
                        // completion order. For a duplicate key, TryAdd keeps whichever value
                        // arrives first and drops the rest without throwing.
                        return asyncValueSelector(c)
                            .ContinueWith(v => result.TryAdd(key, v.Result), TaskScheduler.Default);
                    })
                )
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Returns a read-only list without copying when the source is one, or wraps it when it is
        /// an IList; any other sequence is copied into a new List.
        /// </summary>
        public static IReadOnlyList<T> AsReadOnlyList<T>(this IEnumerable<T> source)
        {
            if (source is IReadOnlyList<T> roList)
            {
                return roList;
            }
            else if (source is IList<T> list)
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<T>(list);
            }
            else
            {
                return source.ToList();
            }
        }

        /// <summary>
        /// Returns true when each element compares less than or equal to its successor. So 1,2,2,5
        /// passes and 1,3,2 fails at the 3,2 pair; empty and single-element sequences count as
        /// ordered.
        /// </summary>
        public static bool Ordered<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (comparison == null)
                throw new ArgumentNullException(nameof(comparison));

            var iter = source.GetEnumerator();
            if (!iter.MoveNext())
                return true;

            T current = iter.Current;
            while (iter.MoveNext())
            {
                T next = iter.Current;
                if (comparison(current, next) > 0)
                    return false;

                current = next;
            }
            return true;
        }

        public static T FindMin<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            return source.FindMinOrMax(comparison, true);
        }

        public static T FindMax<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            return source.FindMinOrMax(comparison, false);
        }

        /// <summary>
        /// Walks the sequence once, keeping the current best. An element replaces it only when
        /// strictly less (or greater), so among ties the earliest element wins. An empty source
        /// throws ArgumentException.
        /// </summary>
        private static T FindMinOrMax<T>(this IEnumerable<T> source, Comparison<T> comparison, bool isMin)
        {
            source.ThrowIfNull();
            comparison.ThrowIfNull();

            var enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext())
                throw new ArgumentException("Must be non-empty.", nameof(source));

            T tip = enumerator.Current;
            while (enumerator.MoveNext())
            {
                T current = enumerator.Current;
                int comparisonValue = comparison(current, tip);
                if (isMin && comparisonValue < 0 || !isMin && comparisonValue > 0)
                    tip = current;
            }
            return tip;
        }

        /// <summary>
        /// Lazily merges two sequences, each sorted by comparison, into one sorted sequence; for
        /// example, 1,4 and 2,3 give 1,2,3,4. Two empty inputs yield nothing.
        /// </summary>
        public static IEnumerable<T> Merge<T>(this IEnumerable<T> first, IEnumerable<T> second, Comparison<T> comparison)
        {
            if (first == null)
                throw new ArgumentNullException(nameof(first));

            if (second == null)
                throw new ArgumentNullException(nameof(second));

            if (comparison == null)
                throw new ArgumentNullException(nameof(comparison));

            using (var firsts = first.GetEnumerator())
            {
                var firstIsEmpty = !firsts.MoveNext();
                using (var seconds = second.GetEnumerator())
                {
                    var secondIsEmpty = !seconds.MoveNext();
                    if (!firstIsEmpty || !secondIsEmpty)
                    {
                        // Whichever enumerator is left already holds its next element in Current,
                        // so the drain below uses do-while to yield that element before advancing.
                        IEnumerator<T> remainders;
                        if (firstIsEmpty)
                        {
                            remainders = seconds;
                        }
                        else if (secondIsEmpty)
                        {
                            remainders = firsts;
                        }
                        else
                        {
                            // We know both elements are non empty right hw

                            T firstsTip = firsts.Current;
                            T secondsTip = seconds.Current;

                            while (true)
                            {
                                int comparisonValue = comparison(firstsTip, secondsTip);
                                // Using <= rather than < yields equal elements from first ahead of
                                // those from second.
                                if (comparisonValue <= 0)
                                {
                                    yield return firstsTip;
                                    if (!firsts.MoveNext())
                                    {
                                        remainders = seconds;
                                        break;
                                    }

                                    firstsTip = firsts.Current;
                                }
                                else
                                {
                                    yield return secondsTip;
                                    if (!seconds.MoveNext())
                                    {
                                        remainders = firsts;
                                        break;
                                    }

                                    secondsTip = seconds.Current;
                                }
                            }
                        }

                        do
                        {
                            yield return remainders.Current;
                        } while (remainders.MoveNext());
                    }
                }
            }
        }
    }
}
