/*
 * Builds a math channel configuration; the cumulative, datum-dependent and region-dependent flags
 * default to false.
 */
using System;
using Qualefen.Data;
using GalriRa.AnalysisEngine.MathInputs.Config;
using JetBrains.Annotations;
using System.Collections.Generic;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.MathChannels.Config;

public delegate IMathChannelConfiguration MathChannelConfigurationFactory(string keyInput, IReadOnlyList<IChannelMathInputConfiguration> inputs, UnitTag unitTag, InterpolationMode interpolationMode, Func<IMeasurement[], double?> function, bool isCumulative = false, bool isDatumDependent = false, bool isRegionDependent = false);
