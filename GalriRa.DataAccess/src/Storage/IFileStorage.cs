using System.IO;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Storage
{
    /// <summary>
    /// Defines the contract for a type that can be used to store blob data safely
    /// with acknowledgement.
    /// </summary>
    public interface IFileStorage : ILocalStorage
    {
        /// <summary>
        /// Writes a stream to disk atonomously.
        /// </summary>
        /// <param name="fileName">The name of the file to write.</param>
        /// <param name="stream">The stream of data to write to the file.</param>
        /// <returns>True if the file was created successfully, otherwise an <see cref="IOException"/> is thrown.</returns>
        /// <exception cref="IOException">The file could not be written.</exception>
        /// <exception cref="FileDoesNotExistException">The file could not be opened.</exception>
        Task<bool> WriteAsync(string fileName, System.IO.Stream stream);
    }

    /// <summary>
    /// Defines a factory that can be used to create <see cref="IFileStorage"/> instances.
    /// </summary>
    /// <param name="path">The root path of the storage.</param>
    public delegate IFileStorage FileStorageFactory(string path);
}
