/*
 * Hands out one cached operation per document, matched by Id through the comparer, and builds
 * missing ones with the injected factory.
 */
using GalriRa.Persistence.Sync;
using System;

namespace GalriRa.Apps.Operations.Repositories
{
	public class DocumentOperationRepository<TKey, TState, TOperation>
		: OperationRepositoryBase<TKey, TState, TOperation>, IDocumentOperationRepository<TKey, TState, TOperation>
		where TKey : class, ISyncable
		where TState : Enum
		where TOperation : class, IOperation<TKey, TState>
	{
		#region Fields

		private readonly Func<TKey, TOperation> m_operationFactory;

		#endregion Fields

		#region Constructors

		public DocumentOperationRepository(IDocumentIdComparer<TKey> equalityComparer, Func<TKey, TOperation> operationFactory)
			: base(equalityComparer)
		{
			m_operationFactory = operationFactory ?? throw new ArgumentNullException(nameof(operationFactory));
		}

		#endregion Constructors

		#region Methods

		public void Clear() => PerformConcurrently(cache => cache.Clear());

		/// <summary>
		/// The base class calls this under its lock when no live operation exists for the key; a
		/// null key throws before the factory is reached.
		/// </summary>
		protected override TOperation Create(TKey key)
		{
			if (key is null)
				throw new ArgumentNullException(nameof(key));

			return m_operationFactory.Invoke(key);
		}

		#endregion Methods
	}
}
