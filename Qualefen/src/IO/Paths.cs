/*
 * Implements IPaths by forwarding each call to the static Path method of the same name, keeping no
 * state.
 */
using System.IO;

namespace Qualefen.IO
{
    /// <summary>
    /// <see cref="IPaths"/> over <see cref="Path"/>.
    /// </summary>
    public class Paths : IPaths
    {
        public string GetFileName(string path) => Path.GetFileName(path);

        public string GetFileNameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);

        public string GetExtension(string path) => Path.GetExtension(path);

        public string GetFullPath(string path) => Path.GetFullPath(path);

        public string Combine(string path1, string path2) => Path.Combine(path1, path2);

        public string Combine(params string[] paths) => Path.Combine(paths);

        /// <summary>
        /// The returned path ends with a directory separator, so Combine adds none.
        /// </summary>
        public string GetTempPath() => Path.GetTempPath();

        /// <summary>
        /// Only returns a name; no file is created on disk.
        /// </summary>
        public string GetRandomFileName() => Path.GetRandomFileName();
    }
}
