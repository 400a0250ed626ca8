/*
 * Hands cache creation to a delegate given at construction and passes the policies through
 * unchanged. CreateWithDefaultPolicies passes null, which the ConcurrentWeakReferenceCache
 * constructor documents as selecting the default policy.
 */
using System;
using System.Collections.Generic;

namespace Qualefen.Caching
{
	/// <inheritdoc />
	public class ConcurrentWeakReferenceCacheFactory<TKey, TObject> : IConcurrentWeakReferenceCacheFactory<TKey, TObject> where TObject : class
	{
		private readonly Func<IEnumerable<ICachePolicy<TKey, TObject>>, IConcurrentWeakReferenceCache<TKey, TObject>> m_factory;

		/// <inheritdoc />
		/// <param name="factory">The factory implementation.</param>
		public ConcurrentWeakReferenceCacheFactory(Func<IEnumerable<ICachePolicy<TKey, TObject>>, IConcurrentWeakReferenceCache<TKey, TObject>> factory)
		{
			m_factory = factory ?? throw new ArgumentNullException(nameof(factory));
		}

		/// <inheritdoc />
		public IConcurrentWeakReferenceCache<TKey, TObject> Create(IEnumerable<ICachePolicy<TKey, TObject>> policies = null)
			=> m_factory(policies);

		/// <inheritdoc />
		public IConcurrentWeakReferenceCache<TKey, TObject> CreateWithDefaultPolicies() => m_factory(null);
	}
}
