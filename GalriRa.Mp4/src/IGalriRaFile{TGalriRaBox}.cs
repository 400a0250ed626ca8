using Qualefen.IO;
using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Describes a file that primarily contains data collected from an GalriRa, such as a recording.
    /// </summary>
    /// <typeparam name="TGalriRaBox">The type of the container of GalriRa data.</typeparam>
    public interface IGalriRaFile<TGalriRaBox> : IGalriRaFile
        where TGalriRaBox : class
    {
        /// <summary>
        /// Gets the GalriRa data stored inside the file.
        /// </summary>
        TGalriRaBox GalriRaBox { get; }
    }
}
