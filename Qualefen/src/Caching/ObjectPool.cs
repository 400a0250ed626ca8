using System;
using System.Collections.Concurrent;

namespace Qualefen.Caching
{
	/// <summary>A pool of reusable objects.</summary>
	public class ObjectPool<T> : IObjectPool<T> where T : class
	{
		private readonly ConcurrentBag<T> m_bag;
		private readonly Func<T> m_factory;

		/// <summary>Initializes a new instance of the <see cref="ObjectPool{T}" /> class.</summary>
		/// <param name="objectFactory">The factory used to create new objects.</param>
		/// <exception cref="ArgumentNullException">objectFactory is null.</exception>
		public ObjectPool(Func<T> objectFactory)
			: this() => m_factory = objectFactory ?? throw new ArgumentNullException(nameof(objectFactory));

		/// <summary>Initializes a new instance of the <see cref="ObjectPool{T}" /> class.</summary>
		public ObjectPool() => m_bag = new ConcurrentBag<T>();

		/// <inheritdoc />
		public bool TryTake(out T value, bool createNewIfEmpty = true)
		{
			// The non-short-circuit & evaluates both sides; the check only throws when creation is
			// asked for without a factory.
			if (m_factory == null & createNewIfEmpty)
				throw new ArgumentException($"{nameof(createNewIfEmpty)} cannot be true if no factory is given at construction.", nameof(createNewIfEmpty));

			// Values come back in no guaranteed order; the bag favours items returned by the same
			// thread.
			if (!m_bag.TryTake(out value))
			{
				if (createNewIfEmpty) value = m_factory();
			}

			// False only when the bag was empty and no creation was asked for, or the factory
			// returned null.
			return value != null;
		}

		/// <inheritdoc />
		public void Return(T value) => m_bag.Add(value);
	}
}
