using System;
using System.IO;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Documents.Serialization
{
    /// <summary>
    /// Defines the outing deserializer contract.
    /// </summary>
    public interface IOutingDeserializer
    {
        /// <summary>
        /// Deserializes the IOuting.
        /// </summary>
        /// <param name="stream">The stream of data to load.</param>
        /// <returns>True if the outing was successfully deserialized, otherwise false.</returns>
        Task<bool> DeserializeAndInsertAsync(Stream stream);

        /// <summary>
        /// Deserializes the IOuting.
        /// </summary>
        /// <param name="stream">The stream of data to load.</param>
        /// <param name="outingId">The ID of the outing.</param>
        /// <returns>True if the outing was successfully deserialized, otherwise false.</returns>
        Task<bool> DeserializeAndInsertAsync(Stream stream, Guid outingId);

        /// <summary>
        /// Deserializes the IOuting.
        /// </summary>
        /// <param name="stream">The stream of data to load.</param>
        /// <param name="outingId">The ID of the outing.</param>
        /// <param name="trackId">The ID of the track that the outing took place on.</param>
        /// <returns>True if the outing was successfully deserialized, otherwise false.</returns>
        Task<bool> DeserializeAndInsertAsync(Stream stream, Guid outingId, Guid trackId);

        /// <summary>
        /// Deserializes the IOuting.
        /// </summary>
        /// <param name="stream">The stream of data to load.</param>
        /// <param name="outingId">The ID of the outing.</param>
        /// <param name="trackId">The ID of the track that the outing took place on.</param>
        /// <param name="outingTypeTag">The outing type tag of the outing.</param>
        /// <returns>True if the outing was successfully deserialized, otherwise false.</returns>
        Task<bool> DeserializeAndInsertAsync(Stream stream, Guid outingId, Guid trackId, string outingTypeTag);

        /// <summary>
        /// Attempts to update an attachment name to match a new replacement outing ID.
        /// </summary>
        /// <param name="attachmentName">The attachment name to update.</param>
        /// <param name="outingId">The replacement outing ID to use.</param>
        /// <returns>The updated attachment name containing the correct outing ID.</returns>
        string GetUpdatedAttachmentName(string attachmentName, Guid outingId);
    }
}
