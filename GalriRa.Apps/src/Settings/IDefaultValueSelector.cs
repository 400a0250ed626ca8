namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Selects the typed default value for a given setting
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public interface IDefaultValueSelector<TValue>
    {
        /// <summary>
        /// Returns the typed default value used when no stored value exists.
        /// </summary>
        TValue SelectDefaultValue();
    }

    public interface IUnitSchemeDefaultValueSelector : IDefaultValueSelector<GalriRa.Tags.Schema.UnitSchemeTag>
    {
    }

    public interface ITimeRegionCalculationModeDefaultValueSelector : IDefaultValueSelector<int>
    {
    }
}
