namespace Qualefen.Data
{
    /// <summary>
    /// The unit database definition the application starts with.
    /// </summary>
    public interface IDefaultUnitDatabaseDefinition : IUnitDatabaseDefinition
    {
    }
}
