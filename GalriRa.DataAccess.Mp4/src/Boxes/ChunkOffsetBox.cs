/*
 * Concrete chunk offset box tagged "stco" whose offsets are 32-bit unsigned values. It is built on
 * BaseChunkOffsetBox<uint> and adds no fields of its own. Printing, hashing and equality defer to
 * the generic base, and its own EqualityContract identifies it as a ChunkOffsetBox.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    [ExcludeFromCodeCoverage]
    public record ChunkOffsetBox : BaseChunkOffsetBox<uint>
    {
        /// <summary>
        /// Supplies "stco" as the FourCC. The base derives the entry count from ChunkOffsets, so
        /// three offsets give a count of 3.
        /// </summary>
        public ChunkOffsetBox(System.Collections.Generic.IReadOnlyList<byte> Flags, byte Version, System.Collections.Generic.IReadOnlyList<uint> ChunkOffsets) : base("stco", Flags, Version, ChunkOffsets)
        {
        }

        /// <summary>
        /// Overrides the base's contract of BaseChunkOffsetBox&lt;uint&gt; with this type.
        /// </summary>
        protected override System.Type EqualityContract => typeof(ChunkOffsetBox);

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("ChunkOffsetBox");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Adds nothing, so the text lists the base's members under the ChunkOffsetBox name.
        /// </summary>
        protected override bool PrintMembers(System.Text.StringBuilder builder) => base.PrintMembers(builder);


        public override int GetHashCode() => base.GetHashCode();


        /// <summary>
        /// Delegates to BaseChunkOffsetBox&lt;uint&gt;.Equals, since there are no extra fields here
        /// to compare.
        /// </summary>
        public virtual bool Equals(ChunkOffsetBox other) => (object)this == (object)other || base.Equals((BaseChunkOffsetBox<uint>)other);

        protected ChunkOffsetBox(ChunkOffsetBox original) : base((BaseChunkOffsetBox<uint>)original)
        {
        }
        /// <summary>
        /// FourCC is omitted because this constructor always sets it to "stco".
        /// </summary>
        public void Deconstruct(out System.Collections.Generic.IReadOnlyList<byte> Flags, out byte Version, out System.Collections.Generic.IReadOnlyList<uint> ChunkOffsets)
        {
            Flags = this.Flags;
            Version = this.Version;
            ChunkOffsets = this.ChunkOffsets;
        }
    }
}
