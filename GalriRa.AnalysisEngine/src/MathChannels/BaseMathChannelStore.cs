/*
 * Builds a table of math channel definitions once, at construction, by reflecting over the
 * concrete store's public methods that carry a math channel attribute. It later turns a definition
 * into a live channel for a given outing. GetChannel flattens a definition's inputs into one tag
 * per component and resolves each tag through GetTagOrAlias, either to an outing channel or,
 * recursively, to another math channel. It then passes the resolved channels to a registered
 * factory or, failing that, to the MathChannelFactory delegate. ContainsInputs walks the same
 * resolution to report which tags the outing lacks, and ApplyMathFunction regroups a flat
 * measurement array into the reflected method's arguments.
 */
using GalriRa.AnalysisEngine.Aliasing.Repositories;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.MathChannels.Attributes;
using GalriRa.AnalysisEngine.MathChannels.Config;
using GalriRa.AnalysisEngine.MathInputs.Attributes;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public abstract class BaseMathChannelStore : IMathChannelStore
    {
        /// <summary>
        /// Keyed by math channel tag with the default ordinal string comparer; assigned once, at
        /// the end of Populate, and not changed afterwards.
        /// </summary>
        private IReadOnlyDictionary<string, IMathChannelConfiguration> m_mathChannels;

        private readonly ILogger m_logger;
        private readonly MathChannelFactory m_mathChannelFactory;
        /// <summary>
        /// These lazy dependencies are first resolved in GetTagOrAlias or GetChannel, never during
        /// construction or Populate.
        /// </summary>
        private readonly Lazy<IChannelStore> m_channelStore;
        private readonly Lazy<IOutingChannelTagsRepository> m_outingChannelTagsRepository;
        private readonly Lazy<IMathChannelFactoryRepository> m_mathChannelFactoryRepository;

        protected BaseMathChannelStore(
            ILogger logger, 
            MathChannelFactory mathChannelFactory,
            Lazy<IChannelStore> channelStore,
            Lazy<IOutingChannelTagsRepository> outingChannelTagsRepository,
            Lazy<IMathChannelFactoryRepository> mathChannelFactoryRepository,
            ChannelMathInputConfigurationFactory mathInputConfigurationFactory,
            MathChannelConfigurationFactory mathChannelConfigurationFactory)
        {
            m_logger = logger.ThrowIfNull(nameof(logger));
            m_mathChannelFactory = mathChannelFactory.ThrowIfNull(nameof(mathChannelFactory));
            m_channelStore = channelStore.ThrowIfNull(nameof(channelStore));
            m_outingChannelTagsRepository = outingChannelTagsRepository.ThrowIfNull(nameof(outingChannelTagsRepository));
            m_mathChannelFactoryRepository = mathChannelFactoryRepository.ThrowIfNull(nameof(mathChannelFactoryRepository));

            // Populate runs inside the base constructor, where GetType() already reports the
            // concrete derived type, so the derived class's attributed methods are found before
            // any derived constructor body runs.
            Populate(
                mathInputConfigurationFactory.ThrowIfNull(nameof(mathInputConfigurationFactory)), 
                mathChannelConfigurationFactory.ThrowIfNull(nameof(mathChannelConfigurationFactory)));
        }

        public IMathChannel? GetChannel(string channelTag, IOuting outing)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            outing.ThrowIfNull(nameof(outing));

            IMathChannel? channelToReturn = null;
    
            // An unknown tag skips everything below, and the method returns null.
            if (m_mathChannels.TryGetValue(channelTag, out var channelConfiguration))
            {
                IChannel? optInputChannel = null;
                List<IChannel> inputChannels = new List<IChannel>(channelConfiguration.Inputs.Count);

                // A vector input contributes one tag per component: inputs A (scalar) and V
                // (components X, Y, Z) give [A, X, Y, Z], the same flattened order
                // ApplyMathFunction reads measurements in.
                var desiredInputTags = channelConfiguration.Inputs.SelectMany(i => 
                    {
                        if (!i.IsVector)
                        {
                            return new[] { i.Tag };
                        }
                        else
                        {
                            return i.VectorComponentTags;
                        }
                    }).ToList();

                foreach (var desiredInputTag in desiredInputTags)
                {
                    IChannel? inputChannel = null;

                    // The resolved tag may be an alias, while desiredInputTag is kept for the
                    // key-input match and the log message.
                    var (channelType, inputTag) = GetTagOrAlias(desiredInputTag, outing);

                    switch (channelType)
                    {
                        case ChannelType.Outing:
                            {
                                var (containsChannel, channel) = outing.Channels.TryGetChannelContainingData(inputTag);
                                if (containsChannel)
                                {
                                    inputChannel = channel;
                                }
                            }
                            break;
                        case ChannelType.Math:
                            {
                                // A math input is built recursively against the same outing, and a
                                // null result counts as missing.
                                var maybeMathChannel = GetChannel(inputTag, outing);
                                if (maybeMathChannel != null)
                                {
                                    inputChannel = maybeMathChannel;
                                }
                            }
                            break;
                    }

                    // The first unresolved input stops the loop, which leaves the count check
                    // below unequal, so null is returned.
                    if (inputChannel == null)
                    {
                        m_logger.Log(LogSeverity.Error, @$"Outing is missing channel data ({desiredInputTag}) for math channel ({channelTag}).", nameof(GetChannel));
                        break;
                    }
                    else
                    {
                        inputChannels.Add(inputChannel);
                        // Compared with the tag as declared rather than the alias, because
                        // KeyInput is set from the declared attribute tags in Populate.
                        if (channelConfiguration.KeyInput.Equals(desiredInputTag, StringComparison.Ordinal))
                        {
                            optInputChannel = inputChannel;
                        }
                    }
                }
                    
                // Equal counts mean every flattened input resolved to a channel.
                if (inputChannels.Count == desiredInputTags.Count)
                {
                    // A factory registered for this tag takes precedence over the reflected math
                    // function.
                    var (success, factory) = m_mathChannelFactoryRepository.Value.TryGetFor(channelTag);
                    if (success)
                    {
                        channelToReturn = factory!.Create(
                            channelTag,
                            outing,
                            inputChannels,
                            optInputChannel,
                            channelConfiguration);
                    }
                    else if (channelConfiguration.MathFunction != null)
                    {
                        // Repeats each configuration once per component so it zips one-to-one with
                        // inputChannels: [A, V(X,Y,Z)] gives (A-channel, A-config), (X-channel,
                        // V-config), (Y-channel, V-config), (Z-channel, V-config).
                        IReadOnlyList<(IChannel Channel, IChannelMathInputConfiguration Configuration)> mathInputs =
                        channelConfiguration.Inputs.SelectMany(i =>
                        {
                            return Enumerable.Repeat(i, 
                                i.IsVector ? i.VectorComponentTags.Count() : 1);
                        }).Zip(inputChannels, (config, channel) => (channel, config)).ToList();

                        // The new channel takes its sampling interval from the key input channel.
                        channelToReturn = m_mathChannelFactory(
                            channelTag,
                            channelConfiguration.UnitTag,
                            optInputChannel!.Interval,
                            channelConfiguration.InterpolationMode,
                            channelConfiguration.MathFunction,
                            mathInputs,
                            channelConfiguration.IsCumulative,
                            channelConfiguration.IsDatumDependent,
                            channelConfiguration.IsRegionDependent);
                    }
                }
            }

            // Null when the tag is undefined, an input could not be resolved, or neither a factory
            // nor a math function is available.
            return channelToReturn;
        }
        
        /// <summary>
        /// True only for tags collected by Populate; it says nothing about whether a given outing
        /// can supply the inputs.
        /// </summary>
        public bool IsDefined(string channelTag)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));
            return m_mathChannels.ContainsKey(channelTag);
        }

        /// <summary>
        /// Follows GetChannel's resolution without building anything; an undefined channelTag
        /// returns false with an empty list.
        /// </summary>
        public bool ContainsInputs(string channelTag, IOuting outing, out IReadOnlyList<string> missingChannels)
        {
            outing.ThrowIfNull(nameof(outing));
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));

            bool containsInputs = true;
            List<string> missingChannelsList = new List<string>();

            if (m_mathChannels.TryGetValue(channelTag, out var channelConfiguration))
            {
                var inputTags = channelConfiguration.Inputs.SelectMany(i => 
                    {
                        if (!i.IsVector)
                        {
                            return new[] { i.Tag };
                        }
                        else
                        {
                            return i.VectorComponentTags;
                        }
                    });

                // Unlike GetChannel, this loop does not stop at the first gap, so every missing
                // tag is collected.
                foreach (var inputTag in inputTags)
                {
                    var (channelType, input) = GetTagOrAlias(inputTag, outing);
                    switch (channelType)
                    {
                        case ChannelType.Outing:
                            {
                                // The tag recorded is the resolved one, so an aliased input is
                                // listed under the alias that was found, or under its own tag when
                                // no alias matched.
                                if (!outing.ContainsChannelData(input))
                                {
                                    containsInputs = false;
                                    missingChannelsList.Add(input);
                                }
                            }
                            break;
                        case ChannelType.Math:
                            {
                                // Nested math inputs are checked recursively; &= keeps the result
                                // false once any level reports a gap, and the nested missing tags
                                // are merged into this list.
                                containsInputs &= ContainsInputs(input, outing, out var otherMissingChannels);
                                missingChannelsList.AddRange(otherMissingChannels);
                            }
                            break;
                    }
                }
            }
            else
            {
                containsInputs = false;
            }
            
            missingChannels = missingChannelsList;
            return containsInputs;
        }

        /// <summary>
        /// Records where GetTagOrAlias found a tag: among the outing's own channels or among the
        /// defined math channels.
        /// </summary>
        private enum ChannelType
        { 
            Outing,
            Math 
        }

        private void Populate(
            ChannelMathInputConfigurationFactory mathInputConfigurationFactory,
            MathChannelConfigurationFactory mathChannelConfigurationFactory)
        {
            var mathChannels = new Dictionary<string, IMathChannelConfiguration>();

            // GetMethods() without flags returns only public methods, including inherited ones, so
            // an attributed non-public method is never registered.
            var allMethodTypeChannels =
                GetType().GetMethods().Select(m => (Method: m, MathChannelAttribute: m.GetCustomAttribute<MathChannelAttribute>(inherit: false)))
                .Where(m => m.MathChannelAttribute != null);

            foreach ((var method, var mathChannelInfo) in allMethodTypeChannels)
            {
                var mathChannelTag = mathChannelInfo.Tag.Value;

                // Left as a deferred query, so it is re-evaluated each time it is enumerated
                // below; parameters without an InputAttribute are dropped, so the argument array
                // ApplyMathFunction builds matches the method only if every parameter carries one.
                var inputs =
                    method.GetParameters().Select(p => p.GetCustomAttribute<InputAttribute>(inherit: false))
                    .Where(p => p != null);

                var inputChannels =
                    inputs.Select(attribute =>
                    {
                        if (attribute is VectorInputAttribute vector)
                        {
                            return mathInputConfigurationFactory(
                                attribute.Tag.Value,
                                attribute.IsNeighbor,
                                true,
                                vector.ComponentTags.Select(v => v.Value));
                        }
                        else
                        {
                            return mathInputConfigurationFactory(
                                attribute.Tag.Value, 
                                attribute.IsNeighbor, 
                                false, 
                                null);
                        }
                    }).ToList();

                // A method that lists its own tag as a direct input is skipped with a warning;
                // only top-level input tags are compared here, not vector component tags.
                if (!inputChannels.Any(c => c.Tag.Equals(mathChannelTag, StringComparison.Ordinal)))
                {
                    // The key falls back to the first input when none is marked IsKey; with no
                    // inputs at all, keyTag stays null.
                    var defaultKeyAttribute = inputs.FirstOrDefault(a => a.IsKey) ?? inputs.FirstOrDefault();
                    string? keyTag;
                    if (defaultKeyAttribute is VectorInputAttribute vectorKeyAttribute)
                    {
                        // For a vector key, this uses the named key component if one is set,
                        // otherwise the first component tag.
                        keyTag = vectorKeyAttribute.KeyComponent != null ? vectorKeyAttribute.KeyComponent.Value.Value : vectorKeyAttribute.ComponentTags.FirstOrDefault().Value;
                    }
                    else
                    {
                        keyTag = defaultKeyAttribute?.Tag.Value;
                    }

                    // Add throws if two methods declare the same tag, which aborts construction;
                    // the lambda captures this method and its inputChannels, so each definition
                    // invokes its own method.
                    mathChannels.Add(
                        mathChannelTag, 
                        mathChannelConfigurationFactory(
                            keyTag, 
                            inputChannels,
                            mathChannelInfo.UnitTag,
                            mathChannelInfo.InterpolationMode,
                            measurements => ApplyMathFunction(measurements, inputChannels, method),
                            mathChannelInfo.IsCumulative,
                            mathChannelInfo.IsDatumDependent,
                            mathChannelInfo.IsRegionDependent
                        ));
                }
                else
                {
                    m_logger.Log(LogSeverity.Warning, @$"{mathChannelTag} cannot contain an input of itself.", nameof(Populate));
                }
            }

            m_mathChannels = mathChannels;
        }
        
        private double? ApplyMathFunction(
            IMeasurement[] measurementData, 
            IReadOnlyList<IChannelMathInputConfiguration> inputChannels, 
            MethodInfo mathCalculator)
        {
            // Cursor into the flat measurement array, advanced by one per scalar input or by the
            // component count per vector input.
            int inputStartIndex = 0;
            int channelCount = inputChannels.Count;
            // One argument per declared input: for [A, V(X,Y,Z)] and four measurements,
            // mathInputs[0] is m[0] as a double and mathInputs[1] is an array of m[1..3].
            var mathInputs = new object[channelCount];
            for (int i = 0; i < channelCount; ++i)
            {
                var inputConfig = inputChannels[i];
                if (inputConfig.IsVector)
                {
                    var numberOfComponents = inputConfig.VectorComponentTags.Count();
                    var components = measurementData.Skip(inputStartIndex).Take(numberOfComponents);
                    if (inputConfig.IsNeighbor)
                    {
                        // Neighbor inputs receive (offset, value) pairs; the cast throws if a
                        // measurement is not an INeighborMeasurement.
                        mathInputs[i] = components.Select(m => 
                            AsTimeSpanAndDouble((INeighborMeasurement)m)).ToArray();
                    }
                    else
                    {
                        mathInputs[i] = components.Select(m =>
                            m.AsDouble()).ToArray();
                    }
                    inputStartIndex += numberOfComponents;
                }
                else
                {
                    var measurement = measurementData[inputStartIndex];
                    if (inputConfig.IsNeighbor)
                    {
                        mathInputs[i] = AsTimeSpanAndDouble((INeighborMeasurement)measurement);
                    }
                    else 
                    {
                        mathInputs[i] = measurement.AsDouble();
                    }
                    inputStartIndex += 1;
                }
            }

            // Invoked on this because the attributed methods belong to the concrete store;
            // exceptions thrown inside arrive wrapped in TargetInvocationException, and the boxed
            // result unboxes to double? only if the method returns double or double?.
            return (double?)mathCalculator.Invoke(this, mathInputs);
        }
        
        /// <summary>
        /// Resolution order: a tag the outing has, then a defined math channel, then the first
        /// alias that matches either of those.
        /// </summary>
        private (ChannelType ChannelType, string TagOrAlias) GetTagOrAlias(
            string desiredTag,
            IOuting outing)
        {
            var validatedTag = desiredTag.ThrowIfNullOrWhiteSpace(nameof(desiredTag));

            var channelType = ChannelType.Outing;
            // When no tag list exists for the outing, only math channel definitions can match.
            var outingChannelTags = m_outingChannelTagsRepository.Value.GetFor(outing);
            if (outingChannelTags != null &&
                outingChannelTags.Contains(desiredTag))
            {
                channelType = ChannelType.Outing;
            }
            else if (IsDefined(desiredTag))
            {
                channelType = ChannelType.Math;
            }
            else
            {
                // Aliases are tried in the order the channel store returns them, and the first hit
                // wins.
                var aliases = m_channelStore.Value.GetAliasesFor(desiredTag);
                foreach (var alias in aliases)
                {
                    if (outingChannelTags != null &&
                        outingChannelTags.Contains(alias))
                    {
                        validatedTag = alias;
                        break;
                    }
                    else if (IsDefined(alias))
                    {
                        channelType = ChannelType.Math;
                        validatedTag = alias;
                        break;
                    }
                }
            }

            // With no match, the original tag is returned as an outing tag, so callers then treat
            // it as missing.
            return (channelType, validatedTag);
        }

        /// <summary>
        /// Pairs the neighbor's time offset with its value for neighbor-flagged inputs.
        /// </summary>
        private static (TimeSpan Time, double Value) AsTimeSpanAndDouble(INeighborMeasurement measurement) 
            => (measurement.Offset, measurement.AsDouble());
    }
}
