using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Extensions
{
    public static class AsyncEnumerableExtensions
    {
        /// <summary>
        /// If <see cref="source"/> is or implements <see cref="IReadOnlyList{T}"/> or <see cref="IList{T}"/>, this
        /// method returns immediately. Otherwise, it converts the source to an <see cref="IReadOnlyList{T}"/>
        /// </summary>
        public static async ValueTask<IReadOnlyList<T>> AsReadOnlyListAsync<T>(
            this IAsyncEnumerable<T> source,
            CancellationToken cancellationToken = default)
        {
            // A read-only list is handed back as is, so later changes to the source stay visible
            // through the result.
            if (source is IReadOnlyList<T> readOnlyList)
                return readOnlyList;

            // A plain IList is wrapped, not copied, so the wrapper tracks later changes to the
            // list.
            if (source is IList<T> list)
                return new ReadOnlyCollection<T>(list);

            // Only here is the sequence enumerated; cancellation applies to this copy step alone.
            return await source.ToListAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
