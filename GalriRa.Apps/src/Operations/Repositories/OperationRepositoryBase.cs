/*
 * Caches operations per key through weak references, so an operation is shared while something
 * still holds it and is rebuilt once collected. A single lock guards the cache across GetOrAdd,
 * Remove and any action passed to PerformConcurrently.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Apps.Operations.Repositories
{
	/// <summary>
	/// Base implementation for all operation repositories.
	/// </summary>
	/// <typeparam name="TKey">The type of key used for identifying element type.</typeparam>
	/// <typeparam name="TState">The state available on this repository.</typeparam>
	/// <typeparam name="TOperation">The operation type held by this repository.</typeparam>
	public abstract class OperationRepositoryBase<TKey, TState, TOperation>
		where TState : Enum
		where TOperation : class, IOperation<TKey, TState>
	{
		#region Fields

		/// <summary>
		/// Dead weak references stay in the dictionary until they are replaced, removed or cleared.
		/// </summary>
		private readonly Dictionary<TKey, WeakReference<TOperation>> m_cache;

		private readonly object m_lock = new object();

		#endregion Fields

		#region Constructors

		protected OperationRepositoryBase()
			: this(EqualityComparer<TKey>.Default)
		{
		}

		protected OperationRepositoryBase(IEqualityComparer<TKey> equalityComparer)
		{
			if (equalityComparer is null)
				throw new ArgumentNullException(nameof(equalityComparer));

			m_cache = new Dictionary<TKey, WeakReference<TOperation>>(equalityComparer);
		}

		#endregion Constructors

		#region Methods

		protected abstract TOperation Create(TKey key);

		public TOperation GetOrAdd(TKey key)
		{
			TOperation operation;
			lock (m_lock)
			{
				// A missing entry and a collected target are handled alike: a fresh operation from
				// Create replaces the entry.
				if (!m_cache.TryGetValue(key, out WeakReference<TOperation> operationReference) ||
					!operationReference.TryGetTarget(out operation))
				{
					// Create runs inside the lock, so two callers never build separate operations
					// for one key.
					operation = Create(key);
					m_cache[key] = new WeakReference<TOperation>(operation);
				}
			}
			return operation;
		}

		public void Remove(TKey key)
		{
			lock (m_lock)
			{
				m_cache.Remove(key);
			}
		}

		protected void PerformConcurrently(Action<Dictionary<TKey, WeakReference<TOperation>>> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			lock (m_lock)
			{
				action.Invoke(m_cache);
			}
		}

		#endregion Methods
	}
}
