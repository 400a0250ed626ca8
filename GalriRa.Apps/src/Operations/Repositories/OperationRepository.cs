using System;
using System.Collections.Generic;

namespace GalriRa.Apps.Operations.Repositories
{
	/// <summary>
	/// Defines a client-side repository for resolving operations of type <typeparamref name="TOperation"/>.
	/// </summary>
	/// <typeparam name="TKey">The type of key used for identifying element type.</typeparam>
	/// <typeparam name="TState">The state available on this repository.</typeparam>
	/// <typeparam name="TOperation">The operation type held by this repository.</typeparam>
	public abstract class OperationRepository<TKey, TState, TOperation>
		: OperationRepositoryBase<TKey, TState, TOperation>, IOperationRepository<TKey, TState, TOperation>
		where TState : Enum
		where TOperation : class, IOperation<TKey, TState>
	{
		#region Constructors

		/// <summary>
		/// Without a comparer, keys use their default equality, so reference types match by
		/// reference unless they override Equals.
		/// </summary>
		protected OperationRepository()
			: base(EqualityComparer<TKey>.Default)
		{
		}

		protected OperationRepository(IEqualityComparer<TKey> equalityComparer)
			: base (equalityComparer)
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Drops every cached operation under the shared lock; instances already handed out keep
		/// working but are no longer returned.
		/// </summary>
		public void Clear() => PerformConcurrently(cache => cache.Clear());

		#endregion Methods
	}
}
