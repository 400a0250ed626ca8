/*
 * Implements IFiles by passing each member straight to the matching static File or Directory call,
 * or to FileInfo for the length, with no state and no checks of its own, so each member throws
 * whatever that framework call throws.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Qualefen.IO
{
    /// <summary>
    /// <see cref="IFiles"/> over the local file system.
    /// </summary>
    public class Files : IFiles
    {
        public bool Exists(string path) => File.Exists(path);

        public Stream Open(string path, FileMode mode) => File.Open(path, mode);

        public Stream Open(string path, FileMode mode, FileAccess access, FileShare share) => File.Open(path, mode, access, share);

        public Stream OpenRead(string path) => File.OpenRead(path);

        /// <summary>
        /// File.OpenWrite opens an existing file without truncating it, so writing fewer bytes than
        /// it held leaves the old tail in place; Create truncates.
        /// </summary>
        public Stream OpenWrite(string path) => File.OpenWrite(path);

        public Stream Create(string path) => File.Create(path);

        public void Delete(string path) => File.Delete(path);

        public void Move(string sourcePath, string destinationPath) => File.Move(sourcePath, destinationPath);

        public void Copy(string sourcePath, string destinationPath, bool overwrite) => File.Copy(sourcePath, destinationPath, overwrite);

        /// <summary>
        /// FileInfo.Length throws FileNotFoundException when the file is missing, while Exists just
        /// returns false.
        /// </summary>
        public long GetLength(string path) => new FileInfo(path).Length;

        public DateTime GetLastWriteTime(string path) => File.GetLastWriteTime(path);

        public bool DirectoryExists(string path) => Directory.Exists(path);

        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        /// <summary>
        /// With recursive false, a directory that still has entries makes this throw.
        /// </summary>
        public void DeleteDirectory(string path, bool recursive) => Directory.Delete(path, recursive);

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
            => Directory.EnumerateFiles(path, searchPattern, searchOption);
    }
}
