/*
 * Shared base for syncable documents. It holds identity, owner, sync flags, type, versions and
 * attachments, and copies them from another copy of the same document during sync. The full
 * constructor accepts only a UTC modified time. The shorter constructors create a new document
 * that is local, not cloud, not archived, stamped with the current UTC time, and given an empty
 * collection from the factory. IsLocal, IsCloud and Archived raise their changed events only when
 * the value actually flips. Update copies the shared state first and then calls OnUpdate, so a
 * subclass can copy its own fields.
 */
using GalriRa.Persistence.Sync;
using Qualefen;
using Qualefen.Extensions;
using System;
using System.ComponentModel;

namespace GalriRa.Persistence.Documents
{
    public abstract class DocumentBase<TSyncable> : ISyncable<TSyncable>, IUpdatableVersion where TSyncable : class, ISyncable
    {
        protected DocumentBase(
            Guid id,
            DateTime modifiedTime,

            Guid userId,
            bool isLocal,
            bool isCloud,
            bool archived,

            DocumentType documentType,
            int version,
            int latestDocumentVersion,

            IAttachmentsCollection attachments)
        {
            // Local and Unspecified kinds throw here, so a document built this way starts with a
            // UTC instant.
            if (modifiedTime.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException($"Kind must be {nameof(DateTimeKind.Utc)}.", nameof(modifiedTime));
            }

            Id = id;
            ModifiedTime = modifiedTime;

            UserId = userId;
            // The local and cloud flags are written to their backing fields, so no change event
            // fires. Archived goes through its property, but no handler can be attached to an
            // object that is still being constructed.
            m_isLocal = isLocal;
            m_isCloud = isCloud;
            Archived = archived;

            Version = version;
            LatestDocumentVersion = latestDocumentVersion;

            Attachments = attachments.ThrowIfNull(nameof(attachments));

            DocumentType = documentType;
        }

        protected DocumentBase(Guid userId, DocumentType documentType, int version, int latestDocumentVersion, IAttachmentsCollectionFactory attachmentsFactory)
            : this(Guid.NewGuid(), userId, documentType, version, latestDocumentVersion, attachmentsFactory)
        {
        }

        /// <summary>
        /// Both a null factory (through ?.) and a null Create result reach ThrowIfNull as null, and
        /// either case is reported under the factory's parameter name.
        /// </summary>
        protected DocumentBase(Guid id, Guid userId, DocumentType documentType, int version, int latestDocumentVersion, IAttachmentsCollectionFactory attachmentsFactory)
            : this(id, DateTime.UtcNow, userId, true, false, false, documentType, version, latestDocumentVersion,
                    attachmentsFactory?.Create().ThrowIfNull(nameof(attachmentsFactory)))
        {
        }

        #region ISyncable

        public Guid Id { get; private set; }

        public DateTime ModifiedTime { get; protected set; }

        public Guid UserId { get; protected set; }

        private bool m_isLocal;
        public bool IsLocal
        {
            get { return m_isLocal; }

            set
            {
                if (m_isLocal != value)
                {
                    m_isLocal = value;

                    // The old value is simply !value, because this line runs only when the flag
                    // flipped. Setting true over false raises (false, true).
                    IsLocalChanged?.Invoke(this, new ValueChangedEventArgs<bool>(!value, value));
                }
            }
        }

        public event EventHandler<ValueChangedEventArgs<bool>> IsLocalChanged;

        private bool m_isCloud;
        public bool IsCloud
        {
            get { return m_isCloud; }

            set
            {
                if (m_isCloud != value)
                {
                    m_isCloud = value;

                    IsCloudChanged?.Invoke(this, new ValueChangedEventArgs<bool>(!value, value));
                }
            }
        }

        public event EventHandler<ValueChangedEventArgs<bool>> IsCloudChanged;

        private bool m_archived;
        public bool Archived
        {
            get { return m_archived; }

            set
            {
                if (m_archived != value)
                {
                    m_archived = value;

                    ArchivedChanged?.Invoke(this, new ValueChangedEventArgs<bool>(!value, value));
                }
            }
        }

        public event EventHandler<ValueChangedEventArgs<bool>> ArchivedChanged;

        public DocumentType DocumentType { get; }

        public int Version { get; protected set; }

        public int LatestDocumentVersion { get; }

        public IAttachmentsCollection Attachments { get; protected set; }

        /// <summary>
        /// Matching is by Id alone. Two copies with different times, flags or versions still count
        /// as the same document.
        /// </summary>
        public bool RepresentsSameDocument(TSyncable other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return Id == other.Id;
        }

        public void Update(TSyncable other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            if (!RepresentsSameDocument(other))
            {
                throw new ArgumentException("Must have the same Id.", nameof(other));
            }

            // Id, UserId, DocumentType and LatestDocumentVersion are never copied. Only the
            // mutable sync state moves across.
            ModifiedTime = other.ModifiedTime;

            // These assignments go through the property setters, so change events fire for each
            // flag that differs. They fire before OnUpdate, so a handler still sees the subclass's
            // old fields.
            IsLocal = other.IsLocal;
            IsCloud = other.IsCloud;
            Archived = other.Archived;

            Version = other.Version;

            // The reference itself is taken over, so afterwards both documents share one
            // attachment collection.
            Attachments = other.Attachments;

            OnUpdate(other);
        }

        protected abstract void OnUpdate(TSyncable other);

        /// <summary>
        /// This is the only way to replace Id after construction, and it is open to subclasses
        /// only.
        /// </summary>
        [Browsable(false)]
        protected void UpdateId(Guid id)
        {
            Id = id;
        }

        [Browsable(false)]
        public void UpdateVersion(int version)
        {
            Version = version;
        }

        #endregion
    }
}
