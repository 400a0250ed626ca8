namespace Qualefen.Data
{
    /// <summary>
    ///     Factory interface.
    /// </summary>
    public interface INotifiableValueFactory
    {
        /// <summary>
        ///     Create a new Value holder instance.
        /// </summary>
        INotifiableValue<T> Create<T>(T initialValue = default);
    }
}
