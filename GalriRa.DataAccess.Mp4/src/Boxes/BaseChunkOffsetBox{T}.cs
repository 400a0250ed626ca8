/*
 * Holds a box's chunk offsets as a read-only list of a value type T, on top of the FourCC, flags,
 * version and entry count kept by the non-generic BaseChunkOffsetBox base. The constructor derives
 * the count from the list. Equality, hashing and printing each run the base's logic first and then
 * fold in the list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    [ExcludeFromCodeCoverage]
    public abstract record BaseChunkOffsetBox<T> : BaseChunkOffsetBox where T : struct
    {
        private readonly System.Collections.Generic.IReadOnlyList<T> m_chunkOffsets;

        /// <summary>
        /// ChunkOffsets.Count is read while building the base call, so a null list throws
        /// NullReferenceException here. A list of 3 offsets gives the base a count of 3.
        /// </summary>
        protected BaseChunkOffsetBox(string FourCC, System.Collections.Generic.IReadOnlyList<byte> Flags, byte Version, System.Collections.Generic.IReadOnlyList<T> ChunkOffsets) : base(FourCC, Flags, Version, (uint)ChunkOffsets.Count)
        {
            m_chunkOffsets = ChunkOffsets;
        }

        /// <summary>
        /// Returns the closed generic type, so boxes over different T never share a contract.
        /// ChunkOffsetBox overrides this again with its own type.
        /// </summary>
        protected override System.Type EqualityContract => typeof(BaseChunkOffsetBox<T>);

        public System.Collections.Generic.IReadOnlyList<T> ChunkOffsets { get => m_chunkOffsets; init => m_chunkOffsets = value; }

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("BaseChunkOffsetBox");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected override bool PrintMembers(System.Text.StringBuilder builder)
        {
            if (base.PrintMembers(builder))
            {
                builder.Append(", ");
            }
            builder.Append("ChunkOffsets = ");
            // Appends the list object's own ToString. For List<T> or arrays that is the type name,
            // not the elements.
            builder.Append((object)ChunkOffsets);
            return true;
        }


        public override int GetHashCode() => base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<T>>.Default.GetHashCode(m_chunkOffsets);


        /// <summary>
        /// The list is compared with its own Equals. For List&lt;T&gt; or arrays, two boxes holding
        /// equal offsets in separate list instances are therefore unequal.
        /// </summary>
        public virtual bool Equals(BaseChunkOffsetBox<T> other) => (object)this == (object)other || (base.Equals((BaseChunkOffsetBox)other) && System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<T>>.Default.Equals(m_chunkOffsets, other.m_chunkOffsets));

        /// <summary>
        /// The copy made by a with expression holds the same list instance as the original.
        /// </summary>
        protected BaseChunkOffsetBox(BaseChunkOffsetBox<T> original) : base((BaseChunkOffsetBox)original)
        {
            m_chunkOffsets = original.m_chunkOffsets;
        }
        public void Deconstruct(out string FourCC, out System.Collections.Generic.IReadOnlyList<byte> Flags, out byte Version, out System.Collections.Generic.IReadOnlyList<T> ChunkOffsets)
        {
            FourCC = this.FourCC;
            Flags = this.Flags;
            Version = this.Version;
            ChunkOffsets = this.ChunkOffsets;
        }
    }
}
