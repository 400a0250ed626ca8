using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Qualefen.Caching
{
	/// <summary>
	/// A cache that stores its values using <see cref="WeakReference"/>. i.e. it flushes memory when a GC happens.
	/// It does not have to be manually disposed.
	/// </summary>
	/// <typeparam name="TKey">The key type.</typeparam>
	/// <typeparam name="TObject">The value type.</typeparam>
	public class WeakReferenceCache<TKey, TObject> : CacheBase<TKey, TObject>
		, IWeakReferenceCache<TKey, TObject> where TObject : class
	{
		/// <summary>
		/// Not thread-safe: a plain Dictionary with no locking.
		/// </summary>
		private readonly Dictionary<TKey, WeakReference<TObject>> m_referenceCache;
		private readonly Func<TObject, WeakReference<TObject>> m_referenceFactory;

		/// <summary>Initializes a new instance of the <see cref="WeakReferenceCache{TKey,TObject}" /> class.</summary>
		public WeakReferenceCache()
			: this(t => new WeakReference<TObject>(t)) { }

		internal WeakReferenceCache(Func<TObject, WeakReference<TObject>> referenceFactory)
		{
			m_referenceFactory = referenceFactory;
			m_referenceCache = new Dictionary<TKey, WeakReference<TObject>>();
		}

		/// <inheritdoc />
		public bool TryAdd(TKey key, TObject value)
		{
			// Contains is false for a collected target, so TryAdd replaces dead entries.
			if (Contains(key)) return false;
			this[key] = value;
			return true;
		}

		/// <inheritdoc />
		public void Clear() => m_referenceCache.Clear();

		/// <inheritdoc />
		public bool Contains(TKey key) => TryGetValue(key, out _);

		/// <inheritdoc />
		public bool TryRemove(TKey key)
		{
			// A key whose target was collected reports false but stays in the dictionary.
			if (Contains(key))
			{
				m_referenceCache.Remove(key);
				return true;
			}

			return false;
		}

		/// <inheritdoc />
		public sealed override TObject GetOrAdd(TKey key, Func<TObject> factory)
		{
			if (factory == null) throw new ArgumentNullException(nameof(factory));
			TObject value;

			if (m_referenceCache.TryGetValue(key, out WeakReference<TObject> weakValue))
			{
				// Check for null using this convoluted way,
				// because if it isn't null, it has a weird interface type constraint.
				if (weakValue == null)
				{
					value = default;
				}

				// if no value is assigned (null), or if the value is no longer alive, we need to re-create it:
				else if (!weakValue.TryGetTarget(out value))
				{
					// The existing weak reference is reused through SetTarget instead of
					// allocating a new one.
					value = factory();

					if (value == null)
					{
						// A null factory result replaces the reference with null, which marks the
						// key as holding null.
						m_referenceCache[key] = null;
					}
					else
					{
						weakValue.SetTarget(value);
					}
				}
			}
			else
			{
				// Goes through the indexer so a null result is stored as a null reference.
				value = factory();
				this[key] = value;
			}

			return value;
		}

		/// <inheritdoc />
		/// <exception cref="ArgumentNullException">factory is null.</exception>
		public new async ValueTask<TObject> GetOrAddAsync(TKey key, Func<Task<TObject>> factory, bool useFactoryOnCapturedContext = false)
		{
			if (factory == null) throw new ArgumentNullException(nameof(factory));
			TObject value;

			if (m_referenceCache.TryGetValue(key, out WeakReference<TObject> weakReference))
			{
				// Check for null using this convoluted way,
				// because if it isn't null, it has a weird interface type constraint.
				if (weakReference == null)
				{
					value = default;
				}

				// if no value is assigned (null), or if the value is no longer alive, we need to re-create it:
				else if (!weakReference.TryGetTarget(out value))
				{
					// The captured-context flag is ignored; the factory's task always resumes
					// without the captured context.
					value = await factory().ConfigureAwait(false);

					if (value == null)
					{
						m_referenceCache[key] = null;
					}
					else
					{
						// Between the lookup and this write another call may have changed the
						// entry, because the await lets other code run first.
						weakReference.SetTarget(value);
					}
				}
			}
			else
			{
				value = await factory().ConfigureAwait(false);
				this[key] = value;
			}

			return value;
		}

		/// <inheritdoc />
		public bool TryGetValue(TKey key, out TObject value)
		{
			var exists = false;
			value = default;

			if (m_referenceCache.TryGetValue(key, out WeakReference<TObject> reference))
			{
				// Check for null using this convoluted way,
				// because if it isn't null, it has a weird interface type constraint.
				if (reference == null)
				{
					value = default;
					exists = true;
				}
				else if (reference.TryGetTarget(out TObject target))
				{
					value = target;
					exists = true;
				}
			}

			return exists;
		}

		/// <inheritdoc />
		public TObject this[TKey key]
		{
			get => TryGetValue(key, out TObject value) ? value : default;
			set => m_referenceCache[key] = CreateReference(value);
		}

		/// <summary>
		/// A weak reference to null could not be told apart from a collected target, so null is
		/// stored as a null reference.
		/// </summary>
		private WeakReference<TObject> CreateReference(TObject value) => value != null ? m_referenceFactory(value) : null;
	}
}
