using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.Providers.Events;

namespace GalriRa.AnalysisEngine.MathEvents.Config
{
	/// <summary>
	/// Defines a method for converting inputs into events, to permit the creation of a new event group.
	/// </summary>
	/// <param name="inputs">A collection of inputs to the event group, which, for example, could serve as a
	/// <see cref="List{T}"/> in the function body.</param>
	/// <param name="function">An <see cref="Func{T1, T2, TResult}"/> which encompasses the event calculation algorithm.
	/// This function is presented an enumerable collection of all the inputs as objects, to permit use of pattern
	/// matching, is supplied a <see cref="CancellationToken"/> for cancellation support, and returns an
	/// <see cref="IEnumerable{T}"/> of <see cref="IEvent"/> objects.</param>
	/// <param name="subGroups">A collection of K-V pairs to assist in displaying events: for example, for a conversation
	/// group, this should include at minimum the participant provided by the conversation. Users are able to filter
	/// events by sub-group selection, hence including one or more values from this argument is prudent.</param>
	/// <param name="description">Either a static event description, or a format string supporting up to four parameters
	/// from event properties: <c>{0}</c> is the first event's <see cref="IEvent.Value"/> property, <c>{1}</c> the
	/// second, and so on.</param>
	/// <remarks>This is intended to permit inter-dependent event configurations to be generated through DI. Users are
	/// expected to either inject items wrapped with this factory, or inject a collection of this factory, via the
	/// <see cref="IEnumerable{T}"/> interface.</remarks>
	public delegate IMathEventGroupConfiguration MathEventGroupConfigurationFactory(
		IReadOnlyList<IMathInputConfiguration> inputs,
		Func<object[], CancellationToken, Task<IEnumerable<IEvent>>> function,
		IReadOnlyDictionary<string, string> subGroups,
		string description = null);

	/// <summary>
	/// Defines a math event group configuration.
	/// </summary>
	public interface IMathEventGroupConfiguration
	{
		/// <summary>
		/// A collection of inputs to the event algorithm.
		/// </summary>
		public IReadOnlyList<IMathInputConfiguration> Inputs { get; }

		/// <summary>
		/// The description of the event.
		/// </summary>
		/// <remarks>Either a static event description, or a format string supporting up to four parameters from event
		/// properties: <c>{0}</c> is the first event's <see cref="IEvent.Value"/> property, <c>{1}</c> the second, and
		/// so on.</remarks>
		public string Description { get; }

		/// <summary>
		/// An <see cref="Func{T1, T2, TResult}"/> which encompasses the event calculation algorithm.
		/// </summary>
		public Func<object[], CancellationToken, Task<IEnumerable<IEvent>>> MathFunction { get; }

		/// <summary>
		/// A collection of K-V pairs to assist in displaying events.
		/// </summary>
		/// <remarks>for example, for a conversation
		/// group, this should include at minimum the participant provided by the conversation. Users are able to filter
		/// events by sub-group selection, hence including one or more values from this argument is prudent.</remarks>
		public IReadOnlyDictionary<string, string> SubGroups { get; }
	}
}
