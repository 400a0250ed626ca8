using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace GalriRa.AnalysisEngine.MathChannels
{
    /// <summary>
    /// Registrations take a Lazy, so a factory need not be built when it is registered.
    /// </summary>
    public interface IMathChannelFactoryRepository
    {
        (bool Success, IMathChannelFactory Factory) TryGetFor(string tag);

        [Browsable(false)]
        void Register(string tag, Lazy<IMathChannelFactory> mathChannelFactory);
    }
}
