namespace Qualefen.Collections
{
    /// <summary>
    /// An <see cref="IObservableCollection{T}"/> that may be changed from several threads.
    /// </summary>
    public interface IConcurrentObservableCollection<T> : IObservableCollection<T>
    {
    }
}
