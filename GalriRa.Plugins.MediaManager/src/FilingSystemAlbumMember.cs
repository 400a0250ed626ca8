/*
 * Album member backed by one file path. Serialization is opt-in, so only Name, ModificationDate
 * and FilePath are stored. A cache rebuilds members through the JSON constructor, which rejects an
 * empty path, an empty name or a default date with JsonException. Exists, Uri and the stream all
 * use the file's current state each time they are read.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GalriRa.Plugins.MediaManager
{
    /// <summary>
    /// Builds a member from its path, its name within the album and its last write time.
    /// </summary>
    public delegate IFilingSystemAlbumMember FilingSystemAlbumMemberFactory(string filePath, string name, DateTime modificationDate);

    public interface IFilingSystemAlbumMember : IAlbumMember
    {
        string FilePath { get; }
    }
}

namespace GalriRa.Plugins.MediaManager.FilingSystem
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FilingSystemAlbumMember : IFilingSystemAlbumMember
    {
        public FilingSystemAlbumMember(string filePath, string name, DateTime modificationDate)
        {
            // Empty strings are rejected here too, with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath), "File path must be provided");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name), "Name must be provided");
            }

            FilePath = filePath;
            Name = name;
            ModificationDate = modificationDate;
        }
        // This constructor should be reachable via deserialization of a cache

        [JsonConstructor]
        public FilingSystemAlbumMember(string FilePath, string Name, DateTime ModificationDate, bool dummy)
        {
            // The parameter names match the JSON properties so that Json.NET can bind them. The
            // extra dummy flag only keeps this signature apart from the other constructor.
            if (string.IsNullOrEmpty(FilePath))
            {
                throw new JsonException("Member FilePath does not have a valid value");
            }
            if (string.IsNullOrEmpty(Name))
            {
                throw new JsonException("Member Name does not have a valid value");
            }
            // Rejects DateTime.MinValue, which is what an entry without a date would produce.
            if (ModificationDate == default)
            {
                throw new JsonException("Member ModificationDate does not have a valid value");
            }

            this.FilePath = FilePath;
            this.Name = Name;
            this.ModificationDate = ModificationDate;
        }

        [JsonProperty]
        public string Name { get; }

        [JsonProperty]
        public DateTime ModificationDate { get; }

        [JsonProperty]
        public string FilePath { get; }

        /// <summary>
        /// Checks the disk on every access.
        /// </summary>
        public bool Exists => File.Exists(FilePath);

        /// <summary>
        /// A new Uri is built on every access; FilePath must be absolute, or the Uri constructor
        /// throws.
        /// </summary>
        public Uri Uri => new(FilePath);

        public Task<Stream> GetStreamAsync()
        {
            // Opens the file synchronously. The caller owns the returned stream and must dispose
            // it.
            return Task.FromResult<Stream>(File.OpenRead(FilePath));
        }
    }
}
