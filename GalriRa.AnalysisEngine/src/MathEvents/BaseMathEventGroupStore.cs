using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.MathEvents.Attributes;
using GalriRa.AnalysisEngine.MathEvents.Config;
using GalriRa.AnalysisEngine.MathInputs.Attributes;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;


namespace GalriRa.AnalysisEngine.MathEvents
{
	/// <summary>
	/// A bare bones implementation of <see cref="IMathEventGroupStore"/>.
	/// </summary>
	public abstract class BaseMathEventGroupStore : IMathEventGroupStore
	{
		/// <summary>
		/// Tags form a dotted hierarchy; a sub-group tag extends its parent tag after this
		/// separator.
		/// </summary>
		const char s_tagComponentSeparator = '.';

		readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;
		readonly Lazy<ILogger> m_logger;
		readonly MathEventsProviderFactory m_mathEventsProviderFactory;

		/// <summary>
		/// Keyed by tag, and holds only groups with their own calculation method; sub-groups live
		/// inside their parent's configuration.
		/// </summary>
		readonly Dictionary<string, IMathEventGroupConfiguration> m_mathEventGroups;

		/// <summary>
		/// Initializes a new <see cref="BaseMathEventGroupStore"/> instance.
		/// </summary>
		/// <param name="channelTagAliaser">
		/// The <see cref="IChannelTagAliaser"/> to use to get channel aliases. 
		/// </param>
		/// <param name="logger">
		/// The <see cref="ILogger"/> to use.
		/// </param>
		/// <param name="mathEventsProviderFactory">
		/// The <see cref="MathEventsProviderFactory"/> to use to create <see cref="IEventsProvider"/> instances.
		/// </param>
		/// <param name="channelMathInputConfigurationFactory">
		/// The <see cref="ChannelMathInputConfigurationFactory"/> to use to create <see cref="IChannelMathInputConfiguration"/> instances.
		/// </param>
		/// <param name="eventGroupMathInputConfigurationFactory">
		/// The <see cref="EventGroupMathInputConfigurationFactory"/> to use to create <see cref="IEventGroupMathInputConfiguration"/> instances.
		/// </param>
		/// <param name="mathEventGroupConfigurationFactory">
		/// The <see cref="MathEventGroupConfigurationFactory"/> to use to create <see cref="IMathEventGroupConfiguration"/> instances.
		/// </param>
		protected BaseMathEventGroupStore(
			Lazy<IChannelTagAliaser> channelTagAliaser,
			Lazy<ILogger> logger,
			MathEventsProviderFactory mathEventsProviderFactory,
			ChannelMathInputConfigurationFactory channelMathInputConfigurationFactory,
			EventGroupMathInputConfigurationFactory eventGroupMathInputConfigurationFactory,
			MathEventGroupConfigurationFactory mathEventGroupConfigurationFactory)
		{
			_ = channelMathInputConfigurationFactory.ThrowIfNull(nameof(channelMathInputConfigurationFactory));
			_ = eventGroupMathInputConfigurationFactory.ThrowIfNull(nameof(eventGroupMathInputConfigurationFactory));
			_ = mathEventGroupConfigurationFactory.ThrowIfNull(nameof(mathEventGroupConfigurationFactory));

			m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
			m_logger = logger.ThrowIfNull(nameof(logger));
			m_mathEventsProviderFactory = mathEventsProviderFactory.ThrowIfNull(nameof(mathEventsProviderFactory));

			m_mathEventGroups = new Dictionary<string, IMathEventGroupConfiguration>();

			// Reflection runs once, when the store is built, so a malformed calculation method
			// fails construction rather than a later lookup.
			Populate(channelMathInputConfigurationFactory, eventGroupMathInputConfigurationFactory, mathEventGroupConfigurationFactory);
		}

		/// <inheritdoc/>
		public async ValueTask<IEventsProvider?> GetEventGroupAsync(
			string eventGroupTag,
			IOutingDataProvider outing,
			CancellationToken cancellationToken = default)
		{
			_ = eventGroupTag.ThrowIfNullOrWhiteSpace(nameof(eventGroupTag));
			_ = outing.ThrowIfNull(nameof(outing));

			IEventsProvider? provider = default;

			// Is the event group a leaf?
			if (m_mathEventGroups.TryGetValue(eventGroupTag, out IMathEventGroupConfiguration? configuration))
			{
				// Slots line up with the method's parameters, less the trailing CancellationToken,
				// so order must match the declared inputs.
				object[]? inputProviders = new object[configuration.Inputs.Count];

				int i = 0;
				foreach (IMathInputConfiguration? inputConfiguration in configuration.Inputs)
				{
					// MathEventGroup.Outing comes with an empty tag.
					object? inputProvider = default;
					// A null input configuration marks an IOutingDataProvider parameter, which
					// receives the outing itself.
					if (inputConfiguration is null)
					{
						inputProvider = outing;
					}
					else if (inputConfiguration is IChannelMathInputConfiguration channelConfigInput)
					{
						if (channelConfigInput.IsVector)
						{
							// Component tags are passed both raw and aliased, so the outing can
							// match either naming.
							IEnumerable<string> componentTags = channelConfigInput.VectorComponentTags!;
							IEnumerable<string> componentTagOrAliases = componentTags.Select(tag => m_channelTagAliaser.Value.GetTagOrAlias(tag, outing.Outing, true));
							var vectorChannel = await outing.LoadVectorChannelAsync(inputConfiguration.Tag, componentTags, componentTagOrAliases, cancellationToken).ConfigureAwait(false);

							inputProvider = vectorChannel;
						}
						else
						{
							string tag = inputConfiguration.Tag;
							string alias = m_channelTagAliaser.Value.GetTagOrAlias(tag, outing.Outing, true);
							var scalarChannel = await outing.LoadChannelAsync(tag, alias, cancellationToken).ConfigureAwait(false);
							inputProvider = scalarChannel;
						}
					}
					else if (inputConfiguration is IEventGroupMathInputConfiguration eventGroupConfigInput)
					{
						IEventsProvider? eventsProvider = await outing.LoadEventGroupAsync(inputConfiguration.Tag, cancellationToken).ConfigureAwait(false);
						inputProvider = eventsProvider;
					}

					// One missing input abandons the whole group: the array is discarded and null
					// is returned instead of a partial calculation.
					if (inputProvider is null)
					{
						// Only a non-null configuration can reach this point, since a null one is
						// always given the outing.
						m_logger.Value.Log(LogSeverity.Warning, $"Outing is missing input ({inputConfiguration!.Tag}) for math event group ({eventGroupTag}).", nameof(GetEventGroupAsync));
						inputProviders = default;
						break;
					}
					else
					{
						inputProviders![i++] = inputProvider;
					}
				}

				if (inputProviders is not null)
				{
					object[] calculationInputs = inputProviders;
					provider = m_mathEventsProviderFactory(
						configuration.Description,
						calculation: cancellationToken => configuration.MathFunction(calculationInputs, cancellationToken),
						calculationInputs.Select(parameter => parameter as IInvalidatable).Where(m => m is not null).ToArray()!);
				}
			}
			else
			{
				// It's not a leaf, so it could be a virtual event group.
				string? description = default;
				IMathEventsProvider? superProvider = default;

				// Walks up the dotted tag until a registered group is found. For example, "A.B.C"
				// checks "A.B" and then "A".
				string? superTag = GetParentTag(eventGroupTag);
				while (superTag is not null)
				{
					if (m_mathEventGroups.TryGetValue(superTag, out IMathEventGroupConfiguration? superConfiguration))
					{
						// The nearest registered ancestor must declare this sub-group. If it does
						// not, the search stops, and no higher ancestor is tried.
						if (!superConfiguration.SubGroups.TryGetValue(eventGroupTag, out description))
							break;

						var superEvents = await outing.LoadEventGroupAsync(superTag, cancellationToken).ConfigureAwait(false);
						superProvider = superEvents as IMathEventsProvider;

						break;
					}

					superTag = GetParentTag(superTag);
				}

				// Null when no ancestor declares the tag, or when the parent group does not load
				// as an IMathEventsProvider.
				if (superProvider is not null)
				{
					provider = m_mathEventsProviderFactory(
						description!,
						calculation: cancellationToken => GetEventsSubsetAsync(eventGroupTag, superTag!, outing, cancellationToken),
						superProvider.CalculationInvalidators);
				}
			}

			return provider;
		}

		/// <summary>
		/// Get a subset of events.
		/// </summary>
		/// <param name="subTag">
		/// The tag of the subset of <paramref name="superTag"/> to get.
		/// </param>
		/// <param name="superTag">
		/// The tag of the events.
		/// </param>
		/// <param name="outing">
		/// The <see cref="IOutingDataProvider" /> containing the data to load from.
		/// </param>
		/// <param name="cancellationToken">
		/// The <see cref="CancellationToken" /> to use to signal cancellation.
		/// </param>
		/// <returns>
		/// The subset of events.
		/// </returns>
		static async Task<IEnumerable<IEvent>> GetEventsSubsetAsync(
			string subTag,
			string superTag,
			IOutingDataProvider outing,
			CancellationToken cancellationToken = default)
		{
			var parentEventGroup = await outing.LoadEventGroupAsync(superTag, cancellationToken).ConfigureAwait(false);
			// A sub-group is the parent's events whose GroupTag equals the full sub-group tag.
			var events = await parentEventGroup.GetEventsAsync(cancellationToken).Where(evt => evt.GroupTag == subTag).ToArrayAsync(cancellationToken).ConfigureAwait(false);
			return events;
		}

		/// <summary>
		/// Add a <see cref="IMathEventGroupConfiguration"/> to the store.
		/// </summary>
		/// <param name="tag">
		/// The tag of the group to add.
		/// </param>
		/// <param name="group">
		/// The <see cref="IMathEventGroupConfiguration"/> instance to registered with <paramref name="tag"/>.
		/// The configured function must return a sequence of <see cref="IEvent"/> instances.
		/// </param>
		protected void Add(string tag, IMathEventGroupConfiguration group)
		{
			// Dictionary.Add throws on a duplicate tag, so two methods with the same tag fail
			// construction.
			m_mathEventGroups.Add(tag, group);
		}

		void Populate(
			ChannelMathInputConfigurationFactory channelMathInputConfigurationFactory,
			EventGroupMathInputConfigurationFactory eventGroupMathInputConfigurationFactory,
			MathEventGroupConfigurationFactory mathEventGroupConfigurationFactory)
		{
			// Covers private and static methods too, so a calculation method's visibility does not
			// matter.
			const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

			// Get math calculators having the MathEventGroupAttribute.
			var mathCalculators = GetType()
				.GetMethods(bindingFlags)
				.Select(m => (method: m, attribute: m.GetCustomAttribute<MathEventGroupAttribute>(false)))
				.Where(m => m.attribute != null);

			// For each math calculator.
			foreach (var (method, mathEventGroupAttribute) in mathCalculators)
			{
				// Get the method tag.
				string tag = mathEventGroupAttribute!.Tag;

				var methodParameters = method.GetParameters();
				int methodParameterCount = methodParameters.Length;

				var finalParameterInfo = methodParameterCount > 0 ? methodParameters[methodParameterCount - 1] : null;
				// Also catches a method with no parameters, because the null final parameter never
				// equals CancellationToken.
				if (finalParameterInfo?.ParameterType != typeof(CancellationToken))
				{
					throw new InvalidOperationException(
						$"{tag} method final parameter is not of type {typeof(CancellationToken)}.");
				}

				// Get the method inputs.
				var inputs = new List<IMathInputConfiguration>(methodParameterCount - 1);
				foreach (ParameterInfo parameterInfo in methodParameters.Take(methodParameterCount - 1)) // NOTE: Last parameter is a CancellationToken.
				{
					IMathInputConfiguration inputConfiguration;
					var inputAttribute = parameterInfo.GetCustomAttribute<InputAttribute>(false);
					// Neighbor inputs are rejected for event groups.
					if (inputAttribute?.IsNeighbor == true)
					{
						throw new InvalidOperationException($"{tag} method input {parameterInfo.Name} is marked {nameof(InputAttribute.IsNeighbor)}.");
					}

					var parameterType = parameterInfo.ParameterType;
					if (parameterType == typeof(IOutingDataProvider))
					{
						// Stored as null and resolved to the outing when the group is calculated.
						inputConfiguration = null!;
					}
					else if (parameterType == typeof(IChannelDataProvider)) // One channel.
					{
						if (inputAttribute is null)
						{
							throw new InvalidOperationException($"{tag} method input {parameterInfo.Name} has no {nameof(InputAttribute)}.");
						}

						// Ignore the aliasing because we don't have an outing instance.
						inputConfiguration = channelMathInputConfigurationFactory(
							inputAttribute.Tag!.Value,
							isNeighbor: false,
							isVector: false,
							vectorComponentTags: null);
					}
					else if (parameterType == typeof(IVectorChannelDataProvider)) // Multiple channels.
					{
						// A vector input needs a VectorInputAttribute, which supplies the
						// component tags.
						if (inputAttribute is not VectorInputAttribute vectorInputAttribute)
						{
							throw new InvalidOperationException($"{tag} method input {parameterInfo.Name} has no {nameof(VectorInputAttribute)}.");
						}

						// Ignore the aliasing because we don't have an outing instance.
						inputConfiguration = channelMathInputConfigurationFactory(
							inputAttribute.Tag!.Value,
							isNeighbor: false,
							isVector: true,
							vectorComponentTags: vectorInputAttribute.ComponentTags.Select(v => v.Value));
					}
					else if (parameterType == typeof(IEventsProvider))
					{
						if (inputAttribute is null)
						{
							throw new InvalidOperationException($"{tag} method input {parameterInfo.Name} has no {nameof(InputAttribute)}.");
						}

						inputConfiguration = eventGroupMathInputConfigurationFactory(inputAttribute.Tag!.Value);
					}
					else
					{
						throw new InvalidOperationException($"{tag} method input {parameterInfo.Name} is of type {parameterType}.");
					}

					inputs.Add(inputConfiguration);
				}

				// Get sub groups.
				var subGroups = new Dictionary<string, string>();
				foreach (var methodSubGroupDescriptionAttribute in method.GetCustomAttributes<MathEventSubGroupAttribute>(false))
				{
					string subTag = methodSubGroupDescriptionAttribute.Tag;

					// A sub-group tag must be the parent tag followed by '.' and more text.
					// Otherwise the parent search in GetEventGroupAsync could never reach it.
					if (!TagIsDescendantOf(subTag, tag))
						throw new InvalidOperationException($"{subTag} is not a descendant of {tag}.");

					// A duplicate sub-group tag on one method throws here.
					subGroups.Add(subTag, methodSubGroupDescriptionAttribute.Description);
				}

				// Add math event group configuration.
				Add(
					tag,
					mathEventGroupConfigurationFactory(
						inputs,
						function: (providers, cancellationToken) => ApplyMathFunctionAsync(providers, method, cancellationToken),
						subGroups,
						mathEventGroupAttribute.Description));
			}
		}

		Task<IEnumerable<IEvent>> ApplyMathFunctionAsync(
			object[] providers,
			MethodInfo mathCalculator,
			CancellationToken cancellationToken)
		{
			// For example, three providers become four arguments, with the token placed last to
			// match the validated signature.
			var parameters = new object[providers.Length + 1]; // NOTE: Args + CancellationToken.
			providers.CopyTo(parameters, 0);
			parameters[providers.Length] = cancellationToken;

			// The cast throws if the method returns anything other than Task<IEnumerable<IEvent>>.
			return (Task<IEnumerable<IEvent>>)mathCalculator.Invoke(this, parameters);
		}

		static string? GetParentTag(string tag)
		{
			// Returns the tag with its last component removed. For example, "A.B.C" gives "A.B",
			// and "A" gives null.
			int index = tag.LastIndexOf(s_tagComponentSeparator);
			if (index != -1)
				return tag[..index];

			return default;
		}

		static bool TagIsDescendantOf(string subTag, string superTag)
		{
			// The separator check keeps "AB" from counting as a descendant of "A", while "A.B"
			// does.
			return subTag.StartsWith(superTag, StringComparison.Ordinal) && subTag.Length > superTag.Length && subTag[superTag.Length] == s_tagComponentSeparator;
		}
	}
}
