using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Qualefen.Caching
{
	/// <summary>
	/// A cache that is never cleared: It holds the values, even if no strong references exist anymore, for infinity.
	/// </summary>
	/// <typeparam name="TKey">The type of key.</typeparam>
	/// <typeparam name="TValue">The type of value.</typeparam>
	public class EternalCache<TKey, TValue> : CacheBase<TKey, TValue>, IEternalCache<TKey, TValue>
	{
		/// <summary>Initializes a new instance of the <see cref="EternalCache{TKey,TValue}" /> class.</summary>
		public EternalCache() => Store = new Dictionary<TKey, TValue>();

		/// <summary>Gets the store used internally.</summary>
		protected virtual IDictionary<TKey, TValue> Store { get; }

		/// <inheritdoc />
		public bool TryAdd(TKey key, TValue value)
		{
			// Not atomic; the Dictionary store has no locking, so callers must serialize access.
			if (Contains(key)) return false;
			this[key] = value;
			return true;
		}

		/// <inheritdoc />
		public void Clear() => Store.Clear();

		/// <inheritdoc />
		public bool Contains(TKey key) => Store.ContainsKey(key);

		/// <inheritdoc />
		public bool TryRemove(TKey key) => Store.Remove(key);

		/// <inheritdoc />
		public sealed override TValue GetOrAdd(TKey key, Func<TValue> factory)
		{
			if (factory == null) throw new ArgumentNullException(nameof(factory));

			// A key stored with a default value counts as present, so the factory is not called
			// again for it.
			if (!TryGetValue(key, out TValue value))
			{
				value = factory();
				this[key] = value;
			}

			return value;
		}

		/// <inheritdoc />
		/// <exception cref="ArgumentNullException">factory is null.</exception>
		public new async ValueTask<TValue> GetOrAddAsync(TKey key, Func<Task<TValue>> factory, bool useFactoryOnCapturedContext = false)
		{
			if (factory == null) throw new ArgumentNullException(nameof(factory));

			if (!TryGetValue(key, out TValue value))
			{
				// The captured-context flag is ignored; the factory's task always resumes without
				// the captured context.
				value = await factory().ConfigureAwait(false);
				this[key] = value;
			}

			return value;
		}

		/// <inheritdoc />
		public bool TryGetValue(TKey key, out TValue value) => Store.TryGetValue(key, out value);

		/// <inheritdoc />
		public TValue this[TKey key]
		{
			// A missing key reads as default, just as a stored default value does.
			get => TryGetValue(key, out TValue value) ? value : default;
			set => Store[key] = value;
		}

		/// <inheritdoc />
		public IEnumerable<TValue> Values => Store.Values;
	}
}
