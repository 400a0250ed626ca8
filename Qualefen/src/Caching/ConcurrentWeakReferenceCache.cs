/*
 * Keeps cache values behind weak references in one concurrent dictionary, so an entry can be read
 * only while its value is still alive elsewhere. The sealed overrides and Entries give
 * ConcurrentCacheBase its storage, and all of them read and write that same dictionary. A stored
 * null is kept as a null entry and counts as present with a default value, while an entry whose
 * target was collected counts as absent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Qualefen.Threading;

namespace Qualefen.Caching
{
	/// <inheritdoc />
	public class ConcurrentWeakReferenceCache<TKey, TObject> : ConcurrentCacheBase<TKey, TObject>, IConcurrentWeakReferenceCache<TKey, TObject> where TObject : class
	{
		private readonly ConcurrentDictionary<TKey, WeakReference<TObject>> m_referenceCache;
		private readonly Func<TObject, WeakReference<TObject>> m_referenceFactory;

		/// <inheritdoc />
		internal ConcurrentWeakReferenceCache(Func<ISemaphoreSlim> semaphoreFactory, Func<IWeakReferenceCache<TKey, ISemaphoreSlim>> weakReferenceCacheFactory, IEnumerable<ICachePolicy<TKey, TObject>> policies, Func<TObject, WeakReference<TObject>> referenceFactory)
			: base(semaphoreFactory, weakReferenceCacheFactory, policies)
		{
			m_referenceFactory = referenceFactory ?? throw new ArgumentNullException(nameof(referenceFactory));
			m_referenceCache = new ConcurrentDictionary<TKey, WeakReference<TObject>>();
		}

		/// <inheritdoc />
		/// <param name="semaphoreFactory">The factory that creates the semaphores required.</param>
		/// <param name="weakReferenceCacheFactory">The cache factory for weak reference objects.</param>
		/// <param name="policies">The policies to apply to the class. If left null, <see cref="DefaultCachePolicy{TKey,TValue}" /> is used.</param>
		public ConcurrentWeakReferenceCache(Func<ISemaphoreSlim> semaphoreFactory, Func<IWeakReferenceCache<TKey, ISemaphoreSlim>> weakReferenceCacheFactory, IEnumerable<ICachePolicy<TKey, TObject>> policies = null)
			: this(semaphoreFactory, weakReferenceCacheFactory, policies, t => new WeakReference<TObject>(t)) { }

		/// <inheritdoc cref="IConcurrentCache{TKey,TValue}.Contains" />
		public bool Contains(TKey key) => TryGetValueCore(key, out _);

		/// <inheritdoc />
		protected sealed override IEnumerable<KeyValuePair<TKey, TObject>> Entries
		{
			get
			{
				foreach (KeyValuePair<TKey, WeakReference<TObject>> item in m_referenceCache)
				{
					WeakReference<TObject> reference = item.Value;

					// A null entry is a stored null, so it is yielded with a default value, not
					// skipped.
					if (reference == null) yield return new KeyValuePair<TKey, TObject>(item.Key, default);

					else
					{
						// A collected target's pair is removed through ICollection, which removes
						// only if the key still maps to this same reference, so a value set
						// meanwhile is kept.
						if (reference.TryGetTarget(out TObject value))
						{
							yield return new KeyValuePair<TKey, TObject>(item.Key, value);
						}

						else
						{
							((ICollection<KeyValuePair<TKey, WeakReference<TObject>>>)m_referenceCache).Remove(item);
						}
					}
				}
			}
		}

		/// <inheritdoc />
		[ExcludeFromCodeCoverage]
		protected sealed override bool TryAddCore(TKey key, TObject value)
		{
			WeakReference<TObject> reference = CreateReference(value);

			// When the key is taken, a live or null entry makes the add fail. A dead entry is
			// swapped by TryUpdate, which only succeeds if the entry is still that dead reference;
			// otherwise the loop retries, also when the key vanished in between.
			while (!m_referenceCache.TryAdd(key, reference))
			{
				if (m_referenceCache.TryGetValue(key, out WeakReference<TObject> existing))
				{
					if (existing == null || existing.TryGetTarget(out _))
					{
						return false;
					}

					if (m_referenceCache.TryUpdate(key, reference, existing))
					{
						break;
					}
				}
			}

			return true;
		}

		/// <inheritdoc />
		protected sealed override bool TryRemoveCore(TKey key, out TObject value)
		{
			value = default;

			// The entry is removed whenever the key exists, but a collected target still returns
			// false.
			return m_referenceCache.TryRemove(key, out WeakReference<TObject> reference) &&
			       (reference == null || reference.TryGetTarget(out value));
		}

		/// <inheritdoc />
		protected sealed override bool TryGetValueCore(TKey key, out TObject value)
		{
			var exists = false;
			value = default;

			// A collected target gives false here, but the dead entry stays until it is
			// overwritten or Entries walks past it.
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
		protected sealed override void ClearCore() => m_referenceCache.Clear();

		/// <inheritdoc />
		protected sealed override void SetCore(TKey key, TObject value)
			=> m_referenceCache[key] = CreateReference(value);

		/// <summary>
		/// Null values become null entries and never reach the reference factory.
		/// </summary>
		private WeakReference<TObject> CreateReference(TObject value) => value != null ? m_referenceFactory(value) : null;
	}
}
