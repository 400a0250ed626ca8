/*
 * Reverses an IComparer by swapping the arguments it passes to the wrapped comparer; a null
 * comparer throws ArgumentNullException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Qualefen.Extensions
{
    public static class ComparerExtensions
    {
        public static IComparer<T> Reverse<T>(this IComparer<T> comparer)
        {
            if (comparer == null)
                throw new ArgumentNullException(nameof(comparer));

            // Reversing an already reversed comparer returns the inner one instead of nesting
            // wrappers, so two reversals give back the original object.
            if (comparer is ReverseComparer<T> reverseComparer)
                return reverseComparer.Comparer;

            return new ReverseComparer<T>(comparer);
        }

        private class ReverseComparer<T> : IComparer<T>
        {
            internal ReverseComparer(IComparer<T> comparer)
            {
                Comparer = comparer;
            }

            public int Compare(T x, T y)
            {
                return Comparer.Compare(y, x);
            }

            internal IComparer<T> Comparer { get; }
        }
    }
}
