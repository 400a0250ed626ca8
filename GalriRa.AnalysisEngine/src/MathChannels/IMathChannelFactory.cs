/*
 * Creates a math channel for a tag in an outing from resolved input channels, a key channel and a
 * configuration.
 */
using System.Collections.Generic;
using GalriRa.AnalysisEngine.MathChannels.Config;
using GalriRa.DataAccess.Documents;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public interface IMathChannelFactory
    {
        /// <exception cref="MathChannelFactoryException"/>
        /// <exception cref="MathChannelConfigurationException"/>
        IMathChannel Create(string tag, IOuting outing, IReadOnlyList<IChannel> inputChannels, IChannel keyChannel, IMathChannelConfiguration mathChannelConfiguration);
    }
}
