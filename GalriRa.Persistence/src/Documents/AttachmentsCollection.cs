/*
 * Keeps a document's attachments in a concurrent dictionary keyed by attachment name, so each name
 * maps to at most one attachment. Adding never replaces an entry: an add under a name already
 * present returns false and keeps the existing attachment. TryAdd(string) first builds the
 * attachment through the injected AttachmentFactory and then inserts it.
 * AttachmentsCollectionFactory holds one AttachmentFactory and passes it to every collection it
 * creates, and each collection can be seeded from an existing sequence.
 */
using Qualefen.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace GalriRa.Persistence.Documents
{
    public delegate IAttachment AttachmentFactory(string name);

    public delegate IAttachment AttachmentWithVersionFactory(string name, int version);

    public interface IAttachmentsCollection : IEnumerable<IAttachment>
    {
        bool TryRemove(IAttachment attachment);

        (bool Removed, IAttachment Attachment) TryRemove(string name);

        bool TryAdd(IAttachment attachment);

        bool TryAdd(string name);

        (bool Found, IAttachment Attachment) TryGet(string name);

        bool Contains(string name);

        int Count { get; }

        IAttachment this[string name] { get; }
    }

    public class AttachmentsCollection : IAttachmentsCollection
    {
        private readonly ConcurrentDictionary<string, IAttachment> m_attachments;
        private readonly AttachmentFactory m_attachmentFactory;

        /// <summary>
        /// A null seed gives an empty collection. When the seed holds two attachments with the same
        /// name, the first one is kept and the later one is dropped without an error.
        /// </summary>
        public AttachmentsCollection(AttachmentFactory attachmentFactory, IEnumerable<IAttachment> attachments = null)
        {
            m_attachmentFactory = attachmentFactory ?? throw new ArgumentNullException(nameof(attachmentFactory));
            m_attachments = new ConcurrentDictionary<string, IAttachment>();
            if (attachments != null)
            {
                foreach (var attachment in attachments)
                {
                    m_attachments.TryAdd(attachment.Name, attachment);
                }
            }
        }

        public bool TryRemove(IAttachment attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException(nameof(attachment));
            }

            // Removal goes by name only, so whatever attachment is stored under that name is
            // removed, even if it is a different instance from the argument.
            return m_attachments.TryRemove(attachment.Name, out _);
        }

        public (bool Removed, IAttachment Attachment) TryRemove(string name)
        {
            name.ThrowIfNullOrWhiteSpace(nameof(name));

            bool removed = m_attachments.TryRemove(name, out IAttachment attachment);
            return (removed, attachment);
        }

        public bool TryAdd(IAttachment attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException(nameof(attachment));
            }

            return m_attachments.TryAdd(attachment.Name, attachment);
        }

        public bool TryAdd(string name)
        {
            name.ThrowIfNullOrWhiteSpace(nameof(name));

            // The factory runs even when the name already exists. In that case the new object is
            // discarded and the call returns false.
            var attachment = m_attachmentFactory(name);
            return m_attachments.TryAdd(name, attachment);
        }

        public (bool Found, IAttachment Attachment) TryGet(string name)
        {
            name.ThrowIfNullOrWhiteSpace(nameof(name));

            bool found = m_attachments.TryGetValue(name, out IAttachment attachment);
            return (found, attachment);
        }

        public bool Contains(string name)
        {
            name.ThrowIfNullOrWhiteSpace(nameof(name));

            return m_attachments.ContainsKey(name);
        }

        public int Count => m_attachments.Count;

        /// <summary>
        /// Unlike TryGet, this indexer does not check for blank names, and a missing name throws
        /// KeyNotFoundException from the dictionary instead of returning a flag.
        /// </summary>
        public IAttachment this[string name] => m_attachments[name];

        public IEnumerator<IAttachment> GetEnumerator()
        {
            // Values returns a snapshot of the dictionary, so adds and removals made during
            // enumeration do not affect this loop. Element order is not defined.
            return m_attachments.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public interface IAttachmentsCollectionFactory
    {
        IAttachmentsCollection Create(IEnumerable<IAttachment> attachments = null);
    }

    public class AttachmentsCollectionFactory : IAttachmentsCollectionFactory
    {
        private readonly AttachmentFactory m_attachmentFactory;

        public AttachmentsCollectionFactory(AttachmentFactory attachmentFactory)
        {
            m_attachmentFactory = attachmentFactory ?? throw new ArgumentNullException(nameof(attachmentFactory));
        }

        public IAttachmentsCollection Create(IEnumerable<IAttachment> attachments = null)
        {
            return new AttachmentsCollection(m_attachmentFactory, attachments);
        }
    }
}
