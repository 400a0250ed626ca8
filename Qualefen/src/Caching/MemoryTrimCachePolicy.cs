using System;
using Qualefen.Services;

namespace Qualefen.Caching
{
	/// <summary>
	/// A caching policy that flushes the cache when memory trimming is requested (i.e. Android, iOS).
	/// </summary>
	public class MemoryTrimCachePolicy<TKey, TValue> : IMemoryTrimCachePolicy<TKey, TValue>
	{
		private readonly ILifecycleService m_lifecycleService;

		/// <summary>Initializes a new instance of the <see cref="MemoryTrimCachePolicy{TKey,TValue}" /> class.</summary>
		/// <param name="lifecycleService">The lifecycle service.</param>
		/// <exception cref="ArgumentNullException">lifecycleService is null.</exception>
		public MemoryTrimCachePolicy(ILifecycleService lifecycleService)
		{
			m_lifecycleService = lifecycleService ?? throw new ArgumentNullException(nameof(lifecycleService));
			// The handler is registered along with this instance; the trim request is turned into
			// a flush advice for whatever cache owns this policy.
			m_lifecycleService.TrimRequested.Add<MemoryTrimCachePolicy<TKey, TValue>>(m_lifecycleService_TrimRequested, this);
		}

		/// <inheritdoc />
		public void OnAdd(TKey key, TValue value) { }

		/// <inheritdoc />
		public void OnRemove(TKey key, TValue value) { }

		/// <inheritdoc />
		public void OnGet(TKey key, TValue value) { }

		/// <inheritdoc />
		public void OnClear() { }

		/// <inheritdoc />
		public event EventHandler FlushAdvised;

		/// <inheritdoc />
		public event EventHandler<CachePolicyEvictionEventArgs<TKey, TValue>> EvictionAdvised
		{
			// Eviction is never advised by this policy, so subscriptions are discarded.
			add { }
			remove { }
		}

		/// <summary>
		/// Raised with this policy as sender and no event data.
		/// </summary>
		private void m_lifecycleService_TrimRequested(object sender, EventArgs e) => FlushAdvised?.Invoke(this, EventArgs.Empty);
	}
}
