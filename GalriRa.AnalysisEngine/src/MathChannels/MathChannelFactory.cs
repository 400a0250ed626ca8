/*
 * Creates a math channel from its calculation, its paired inputs, an interval and flags.
 */
using System;
using System.Collections.Generic;
using Qualefen.Data;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.MathChannels;

public delegate IMathChannel MathChannelFactory(string tag, UnitTag unitTag, TimeSpan interval, InterpolationMode interpolationMode, Func<IMeasurement[], double?> calculation, IReadOnlyList<(IChannel inputChannel, IChannelMathInputConfiguration inputConfig)> inputs, bool isCumulative, bool isDatumDependent, bool isRegionDependent);
