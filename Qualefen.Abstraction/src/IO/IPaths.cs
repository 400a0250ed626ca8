using System.IO;

namespace Qualefen.IO {
	/// <summary>
	/// Provides static methods for paths.
	/// </summary>
	public interface IPaths {
		/// <summary>
		/// Returns the file name of the specified path string.
		/// </summary>
		/// <param name="path">The path string from which to obtain
		/// the file name. The path cannot contain any of the characters defined in
		///  <see cref="Path.GetInvalidPathChars"/>.</param>
		/// <returns>
		/// The characters after the last directory character in <paramref name="path"/>.
		///  If the last character of <paramref name="path"/> is a directory or volume
		///  separator character, this method returns <see cref="string.Empty"/>. If
		///  <paramref name="path"/> is null, this method returns null.
		/// </returns>
		string GetFileName(string path);
		/// <summary>
		/// Returns the file name of the specified path string without the extension.
		/// </summary>
		/// <param name="path">The path string from which to obtain the file name
		/// and extension. The path cannot contain any of the characters <see cref="Path.GetInvalidPathChars"/>.
		/// </param>
		/// <returns>
		/// The characters after the last directory character in <paramref name="path"/>,
		/// with the final period and all following characters removed. If <paramref name="path"/>
		/// is null, the method returns null.
		/// </returns>
		string GetFileNameWithoutExtension(string path);
		/// <summary>
		/// Returns the extension of the specified path string.
		/// </summary>
		/// <param name="path">The path string from which to get the extension.
		/// The path cannot contain any of the characters in the <see cref="Path.GetInvalidPathChars"/>.</param>
		/// <returns>The extension of the specified path (including the period "."),
		/// or null, or <see cref="string.Empty"/>.</returns>
		string GetExtension(string path);
		/// <summary>
		/// Returns the absolute path for the specified path string.
		/// </summary>
		/// <param name="path">The file or directory for which to obtain absolute
		/// path information.</param>
		/// <returns>The fully qualified location of path, such as "C:\MyFile.txt".</returns>
		string GetFullPath(string path);
		/// <summary>
		/// Concatenates two path strings.
		/// </summary>
		/// <param name="path1">The first path to concatenate.</param>
		/// <param name="path2">The second path to concatenate.</param>
		/// <returns>The concatenated paths.</returns>
		string Combine(string path1, string path2);
		/// <summary>
		/// Concatenates path strings.
		/// </summary>
		/// <param name="paths">The paths to concatenate.</param>
		/// <returns>The concatenated paths.</returns>
		string Combine(params string[] paths);
		/// <summary>
		/// Returns the path of the current user's temporary folder.
		/// </summary>
		/// <returns>The path to the temporary folder, ending with a backslash.</returns>
		string GetTempPath();
		/// <summary>
		/// Returns a random file name that consists of eight lowercase characters
		/// followed by a period and then three lowercase characters.
		/// </summary>
		/// <returns>A random file name.</returns>
		string GetRandomFileName();
	}
}
