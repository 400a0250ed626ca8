/*
 * Pools objects by weak reference, so a pooled object that nothing else holds may be collected
 * while it waits. Return wraps each object with the reference factory and puts it into an inner
 * ObjectPool. TryTake pulls references from that pool, discarding dead ones, and uses the object
 * factory only when allowed to.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Qualefen.Caching
{
	/// <inheritdoc cref="IWeakReferenceObjectPool{T}" />
	public class WeakReferenceObjectPool<T> : IWeakReferenceObjectPool<T> where T : class
	{
		private readonly ObjectPool<WeakReference<T>> m_pool;
		private readonly Func<T> m_objectFactory;
		private readonly Func<T, WeakReference<T>> m_referenceFactory;

		/// <inheritdoc />
		public WeakReferenceObjectPool()
			: this(t => new WeakReference<T>(t)) { }

		/// <inheritdoc />
		/// <param name="objectFactory">The factory used to create new objects.</param>
		/// <exception cref="ArgumentNullException">objectFactory is null.</exception>
		public WeakReferenceObjectPool(Func<T> objectFactory)
			: this(objectFactory, t => new WeakReference<T>(t)) { }

		internal WeakReferenceObjectPool(Func<T> objectFactory, Func<T, WeakReference<T>> referenceFactory)
			: this(referenceFactory) => m_objectFactory = objectFactory ?? throw new ArgumentNullException(nameof(objectFactory));

		internal WeakReferenceObjectPool(Func<T, WeakReference<T>> referenceFactory)
		{
			m_referenceFactory = referenceFactory;
			m_pool = new ObjectPool<WeakReference<T>>();
		}

		/// <inheritdoc />
		public bool TryTake(out T value, bool createNewIfEmpty = true)
		{
			if (m_objectFactory == null & createNewIfEmpty)
				throw new ArgumentException($"{nameof(createNewIfEmpty)} cannot be true if no factory is given at construction.", nameof(createNewIfEmpty));

			value = default;

			// Each dead reference taken here is dropped for good; the loop stops at the first live
			// target or when the inner pool is empty. The inner pool is called with false because
			// it was built without a factory.
			while (m_pool.TryTake(out WeakReference<T> weakReference, false) && !weakReference.TryGetTarget(out value)) { }
			if (value == null & createNewIfEmpty) value = m_objectFactory();
			return value != null;
		}

		/// <inheritdoc />
		public void Return(T value) => m_pool.Return(m_referenceFactory(value));
	}
}
