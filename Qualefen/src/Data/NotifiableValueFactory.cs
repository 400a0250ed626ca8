namespace Qualefen.Data
{
    /// <summary>
    /// Provides a factory that will create an <see cref="INotifiableValue{T}"/>.
    /// </summary>
    public class NotifiableValueFactory : INotifiableValueFactory
    {
        /// <inheritdoc />
        public INotifiableValue<T> Create<T>(T initialValue = default) => new NotifiableValue<T>(initialValue);
    }
}
