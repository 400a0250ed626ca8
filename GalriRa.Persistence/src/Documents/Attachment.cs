/*
 * A named, versioned attachment whose identity is its name alone. Equality accepts any
 * IAttachment, compares names ordinally and ignores Version, and the hash code comes from the
 * name. New attachments start at CurrentVersion unless a version is passed in, and UpdateVersion
 * can change it later.
 */
using Qualefen.Extensions;
using System;
using System.ComponentModel;

namespace GalriRa.Persistence.Documents
{
    public class Attachment : IAttachment, IUpdatableVersion, IEquatable<Attachment>
    {
        public const int CurrentVersion = 1;

        public Attachment(string name)
            : this(name, CurrentVersion)
        {

        }

        public Attachment(string name, int version)
        {
            // Null, empty and whitespace-only names are rejected here, before any version is
            // stored.
            Name = name.ThrowIfNullOrWhiteSpace(nameof(name));
            Version = version;
        }

        public string Name { get; }

        public int Version { get; private set; }

        [Browsable(false)]
        public void UpdateVersion(int version)
        {
            Version = version;
        }

        /// <summary>
        /// Two attachments named "a.png" with versions 1 and 3 are equal, so a version bump never
        /// changes identity.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is IAttachment other && string.Equals(other.Name, Name, StringComparison.Ordinal);

        public bool Equals(IAttachment other) => Equals((object)other);

        public bool Equals(Attachment other) => Equals((object)other);

        public override int GetHashCode() => Name.GetHashCode();
    }
}
