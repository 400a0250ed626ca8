/*
 * Album stored in one directory. The constructor requires the directory to exist. It then sets up
 * the filing info, a file importer and a stream importer for this album, and all of them share
 * MembersAdded as their callback. Imports are routed by the runtime type of the importable.
 * Members are found lazily: each enumeration walks the directory tree for .mp4 files and turns
 * each path into a member through the filing info and the member factory. MembersAdded is an empty
 * virtual hook that gets paths from importers and from AddToGallery.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Qualefen.IO;

namespace GalriRa.Plugins.MediaManager
{
    /// <summary>
    /// Builds an album from its directory path and display title.
    /// </summary>
    public delegate IAlbum AlbumFactory(string albumPath, string albumTitle);
}

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    public interface IFilingSystemAlbum : IAlbum
    {
        IEnumerable<IFilingSystemAlbumMember> FilingSystemAlbumMembers { get; }
    }

    public class FilingSystemAlbum : IFilingSystemAlbum
    {
        /// <summary>
        /// Enumeration takes every file, and IsAlbumMemberPath then keeps those ending in
        /// s_memberExtension, ignoring case.
        /// </summary>
        private readonly string s_anyExtension = "*.*";
        private readonly string s_memberExtension = ".mp4";
        private readonly string m_albumPath;
        private readonly IFiles m_files;
        private readonly FilingSystemAlbumMemberFactory m_filingSystemAlbumMemberFactory;
        private readonly IAlbumFilingInfo m_albumFilingInfo;
        private readonly IFileImporter m_fileImporter;
        private readonly IStreamImporter m_streamImporter;

        public FilingSystemAlbum(string albumPath, string albumTitle, IFiles files, AlbumFilingInfoFactory albumFilingInfoFactory, FileImporterFactory fileImporterFactory, StreamImporterFactory streamImporterFactory, FilingSystemAlbumMemberFactory filingSystemAlbumMemberFactory)
        {
            m_albumPath = albumPath ?? throw new ArgumentNullException(nameof(albumPath));
            Title = albumTitle ?? throw new ArgumentNullException(nameof(albumTitle));
            m_files = files ?? throw new ArgumentNullException(nameof(files));
            m_filingSystemAlbumMemberFactory = filingSystemAlbumMemberFactory ?? throw new ArgumentNullException(nameof(filingSystemAlbumMemberFactory));

            // Checked before the factory arguments, so a missing directory is reported even when a
            // factory is also null.
            if (!m_files.DirectoryExists(m_albumPath))
            {
                throw new FileNotFoundException($"Failed to find album {Title} at {m_albumPath}.");
            }

            if (albumFilingInfoFactory is null)
            {
                throw new ArgumentNullException(nameof(albumFilingInfoFactory));
            }

            if (fileImporterFactory is null)
            {
                throw new ArgumentNullException(nameof(fileImporterFactory));
            }

            if (streamImporterFactory is null)
            {
                throw new ArgumentNullException(nameof(streamImporterFactory));
            }

            // Must come first, because both importer factories need the filing info.
            m_albumFilingInfo = albumFilingInfoFactory(m_albumPath);
            // The delegate created from the virtual MembersAdded binds to the most-derived
            // override, so subclass overrides get import notifications.
            m_fileImporter = fileImporterFactory(m_albumFilingInfo, MembersAdded);
            m_streamImporter = streamImporterFactory(m_albumFilingInfo, MembersAdded);
        }

        public string Name => m_albumPath;
        public string Title { get; }

        public System.Threading.Tasks.Task<string> ImportAsync(IImportable importee, System.Threading.CancellationToken cancellationToken = default)
        {
            // The file interface is tested first, so an object that implements both interfaces
            // goes to the file importer.
            if (importee is IImportableFile importableFile)
            {
                return m_fileImporter.ImportFileAsync(importableFile, cancellationToken);
            }
            else if (importee is IImportableStream importableStream)
            {
                return m_streamImporter.ImportStreamAsync(importableStream, cancellationToken);
            }
            else
            {
                // Thrown synchronously, not returned as a faulted task.
                throw new NotSupportedException("This type of IImportable is not supported.");
            }
        }

        public System.Threading.Tasks.Task<IWriteable> GetWriteableMediaAsync(string albumMemberName)
        {
            // The member name is joined to the album path with System.IO.Path.Combine, and the
            // writer comes from the shared FileWriterFactory instance.
            return FileWriterFactory.Instance.CreateAsync(Path.Combine(m_albumPath, albumMemberName));
        }

        public IEnumerator<IAlbumMember> GetEnumerator()
        {
            // The disk is scanned again on every enumeration, so the result reflects the current
            // directory contents.
            return FilingSystemAlbumMembers.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public void AddToGallery(IEnumerable<IAlbumMember> albums)
        {
            if (albums is null)
            {
                throw new ArgumentNullException(nameof(albums));
            }
            // Existing members go to the same hook that imports use, as local paths. Select is
            // lazy, so the Uri of each member is read only if the hook enumerates the sequence.
            MembersAdded(albums.Select((member) => member.Uri.LocalPath));
        }
        public IEnumerable<IFilingSystemAlbumMember> FilingSystemAlbumMembers => EnumerateMembers();

        private IEnumerable<IFilingSystemAlbumMember> EnumerateMembers()
        {
            // AllDirectories includes subfolders, so member names can include a subfolder part.
            var albumMemberPaths = m_files
                .EnumerateFiles(m_albumPath, s_anyExtension, SearchOption.AllDirectories)
                .Where((Func<string, bool>)IsAlbumMemberPath);

            foreach (var albumMemberPath in albumMemberPaths)
            {
                var name = m_albumFilingInfo.GetMemberName(albumMemberPath);
                // A null name means the path lies outside the album prefix; such a file is left
                // out.
                if (name is not null)
                {
                    // The modification date is the file's last write time, read at the moment of
                    // enumeration.
                    yield return m_filingSystemAlbumMemberFactory(albumMemberPath, name, m_files.GetLastWriteTime(albumMemberPath));
                }
            }
        }

        /// <summary>
        /// Does nothing here; override it to react to newly added member paths.
        /// </summary>
        protected virtual void MembersAdded(IEnumerable<string> albumMemberPaths)
        {
        }

        private bool IsAlbumMemberPath(string filePath)
        {
            return filePath.EndsWith(s_memberExtension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
