/*
 * Storage shape of a document, written and read through Newtonsoft.Json. It uses string ids, a
 * numeric timestamp, an integer document type and attachment records. IsLocal is excluded from
 * JSON, and properties without attributes keep their own names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalriRa.Persistence.InternalDocuments
{
    public abstract class DocumentBase : ICloudInternalDocument
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// DocumentBaseTranslator fills this with whole Unix seconds.
        /// </summary>
        [JsonProperty(PropertyName = "_ts")]
        public long ModifiedTime { get; set; }

        [JsonProperty(PropertyName = "_uid")]
        public string UserId { get; set; }

        [JsonIgnore]
        public bool IsLocal { get; set; }

        public bool IsCloud { get; set; }

        public bool Deleted { get; set; }

        public int Version { get; set; }

        public int DocumentType { get; set; }

        [Obsolete("Use AttachmentsV2 instead")]
        public List<string> Attachments { get; set; } = new List<string>();

        /// <summary>
        /// Only this list is read and written by DocumentBaseTranslator.
        /// </summary>
        public List<Attachment> AttachmentsV2 { get; set; } = new List<Attachment>();
    }
}
