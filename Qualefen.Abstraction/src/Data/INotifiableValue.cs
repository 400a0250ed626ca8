namespace Qualefen.Data
{
    /// <summary>
    /// Writable form of the notifiable value; setting Value is expected to raise ValueChanged.
    /// </summary>
    public interface INotifiableValue<T> : IReadOnlyNotifiableValue<T>
    {
        /// <summary>
        ///     Get or sets the value.
        /// </summary>
        /// <value>
        ///     The value.
        /// </value>
        new T Value { get; set; }
    }
}
