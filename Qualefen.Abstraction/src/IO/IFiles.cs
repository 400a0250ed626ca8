/*
 * Gathers file and directory operations, named after those of System.IO's File and Directory,
 * behind one interface with string paths.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Qualefen.IO {
	/// <summary>
	/// Files and directories of the file system.
	/// </summary>
	public interface IFiles {
		bool Exists(string path);
		Stream Open(string path, FileMode mode);
		Stream Open(string path, FileMode mode, FileAccess access, FileShare share);
		Stream OpenRead(string path);
		Stream OpenWrite(string path);
		Stream Create(string path);
		void Delete(string path);
		void Move(string sourcePath, string destinationPath);
		/// <summary>
		/// Overwrite decides whether an existing destination file may be replaced.
		/// </summary>
		void Copy(string sourcePath, string destinationPath, bool overwrite);
		long GetLength(string path);
		DateTime GetLastWriteTime(string path);
		bool DirectoryExists(string path);
		void CreateDirectory(string path);
		void DeleteDirectory(string path, bool recursive);
		/// <summary>
		/// SearchOption chooses between the top directory only and all subdirectories.
		/// </summary>
		IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);
	}
}
