using System;

namespace GalriRa.AnalysisEngine.Presenter
{
    /// <summary>
    /// A channel in a given unit; two configurations are equal when Tag, AliasedTag and UnitTag are.
    /// </summary>
    public interface IChannelDataUnitConfiguration : IChannelConfiguration, IEquatable<IChannelDataUnitConfiguration>
    {
    }
}
