/*
 * Holds the fixed description of one math channel: its input configurations, key input name, unit,
 * derived quantity tag, interpolation mode, value range, behaviour flags, and the function that
 * turns an array of optional measurements into an optional result. The constructor checks the key
 * input and the input list, derives the quantity tag from the unit tag, and stores everything else
 * as given.
 */
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathChannels.Config
{
    public class MathChannelConfiguration : IMathChannelConfiguration
    {
        /// <summary>
        /// minValue and maxValue default to the full double range, so no bound is narrower than
        /// double itself unless a caller passes one.
        /// </summary>
        public MathChannelConfiguration(string keyInput, IReadOnlyList<IChannelMathInputConfiguration> inputs, UnitTag unitTag, InterpolationMode interpolationMode, Func<IMeasurement?[], double?> function,
            string? description = null, double minValue = double.MinValue, double maxValue = double.MaxValue, string? unitString = null, bool isCumulative = false, bool isDatumDependent = false, bool isRegionDependent = false)
        {
            // Throws for a null, empty or whitespace key input; otherwise the same string is
            // returned and stored.
            KeyInput = keyInput.ThrowIfNullOrWhiteSpace(nameof(keyInput));
            Inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            InterpolationMode = interpolationMode;

            UnitTag = unitTag;
            // Built from the UnitTag property, so it has to come after UnitTag is assigned on the
            // line above.
            QuantityTag = new QuantityTag(UnitTag);

            MathFunction = function;
            Description = description;
            MinValue = minValue;
            MaxValue = maxValue;
            UnitString = unitString;
            IsCumulative = isCumulative;
            IsDatumDependent = isDatumDependent;
            IsRegionDependent = isRegionDependent;
        }

        /// <inheritdoc/>
        public IReadOnlyList<IChannelMathInputConfiguration> Inputs { get; }

        /// <inheritdoc/>
        public string KeyInput { get; }
        
        /// <inheritdoc/>
        public string? Description { get; }
        
        /// <inheritdoc/>
        public double MinValue { get; }

        /// <inheritdoc/>
        public double MaxValue { get; }

        /// <inheritdoc/>
        public UnitTag UnitTag { get; }

        /// <inheritdoc/>
        public QuantityTag QuantityTag { get; }

        /// <inheritdoc/>
        public string? UnitString { get; }

        /// <inheritdoc/>
        public InterpolationMode InterpolationMode { get; }

        /// <inheritdoc/>
        public Func<IMeasurement?[], double?> MathFunction { get; }

        /// <inheritdoc/>
        public bool IsCumulative { get; }

        /// <inheritdoc/>
        public bool IsDatumDependent { get; }

        /// <inheritdoc/>
        public bool IsRegionDependent { get; }
    }
}
