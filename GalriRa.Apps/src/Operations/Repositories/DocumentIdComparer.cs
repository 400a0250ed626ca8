/*
 * Treats two documents as equal when their Ids match, whatever else differs; null on either side
 * is unequal, and a null document hashes to 0.
 */
using GalriRa.Persistence.Sync;
using System.Collections.Generic;

namespace GalriRa.Apps.Operations.Repositories
{
	public class DocumentIdComparer<TDocument> : EqualityComparer<TDocument>, IDocumentIdComparer<TDocument>
		where TDocument : class, ISyncable
	{
		#region Constructors

		public DocumentIdComparer()
		{
		}

		#endregion Constructors

		#region Methods

		public override bool Equals(TDocument x, TDocument y)
		{
			if (x == null || y == null)
				return false;

			return x.Id == y.Id;
		}

		public override int GetHashCode(TDocument obj)
			=> obj == null
			? 0
			: obj.Id.GetHashCode();

		#endregion Methods
	}

	public interface IDocumentIdComparer<TDocument> : IEqualityComparer<TDocument> where TDocument : class, ISyncable
	{
	}
}
