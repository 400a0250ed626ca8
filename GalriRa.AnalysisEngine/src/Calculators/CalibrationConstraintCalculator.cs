/*
 * Looks up a channel's metadata and returns its minimum and maximum in the requested unit. An
 * unknown channel gives (null, null). A unit that the metadata rejects with NotSupportedException
 * also gives (null, null), after the exception is logged; other exceptions propagate to the
 * caller.
 */
using GalriRa.AnalysisEngine.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using JetBrains.Annotations;
using GalriRa.Tags.Schema;
using System;

namespace GalriRa.AnalysisEngine.Calculators
{
    public class CalibrationConstraintCalculator : ICalibrationConstraintCalculator
    {
        private readonly IChannelStore m_channelStore;
        private readonly ILogger m_logger;

        public CalibrationConstraintCalculator(IChannelStore channelStore, ILogger logger)
        {
            m_channelStore = channelStore.ThrowIfNull(nameof(channelStore));
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        public (double? siMinimum, double? siMaximum) Calculate(string channelTag, UnitTag unitTag)
        {
            channelTag.ThrowIfNullOrWhiteSpace(nameof(channelTag));

            // Starts as (null, null), which is the answer whenever the lookup or the range
            // conversion fails.
            var calibrationConstraint = (siMinimum: (double?)null, siMaximum: (double?)null);

            (bool success, var metadata) = m_channelStore.TryGetChannelMetadata(channelTag);
            if (success)
            {
                try
                {
                    // Success implies the metadata is present, hence the null-forgiving operator.
                    calibrationConstraint = metadata!.GetRange(unitTag);
                }
                catch (NotSupportedException nse)
                {
                    m_logger.LogException(nse);
                }
            }

            return calibrationConstraint;
        }
    }
}
