/*
 * Compares value-changed handlers by delegate equality, so two handlers bound to the same method
 * and target count as equal; null hashes to zero.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
	[ExcludeFromCodeCoverage]
	public class SubscriberDelegateComparer<TValue> : IEqualityComparer<ValueChangedEventHandler<TValue>>
	{
		public bool Equals(ValueChangedEventHandler<TValue> x, ValueChangedEventHandler<TValue> y)
		{
			return x == y;
		}


		public int GetHashCode(ValueChangedEventHandler<TValue> obj)
		{
			return obj is null
				       ? 0
				       : obj.GetHashCode();
		}
	}
}
