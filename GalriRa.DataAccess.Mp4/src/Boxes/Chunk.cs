/*
 * Describes one chunk by its offset, sample count, index and size, with End derived as offset plus
 * size. It does not derive from Box, so it keeps its own EqualityContract. Equality and hashing
 * cover the four stored values in the same order, while End is only printed and never compared or
 * hashed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    [ExcludeFromCodeCoverage]
    public record Chunk
    {
        private readonly ulong m_offset;
        private readonly uint m_samples;
        private readonly uint m_index;
        private readonly ulong m_size;
        /// <summary>
        /// Values are stored without checks. A Size of 0 makes End equal to Offset.
        /// </summary>
        public Chunk(ulong Offset, uint Samples, uint Index, ulong Size)
        {
            this.m_offset = Offset;
            this.m_samples = Samples;
            this.m_index = Index;
            this.m_size = Size;
        }

        protected virtual System.Type EqualityContract => typeof(Chunk);

        public ulong Offset { get => m_offset; init => m_offset = value; }
        public uint Samples { get => m_samples; init => m_samples = value; }
        public uint Index { get => m_index; init => m_index = value; }
        public ulong Size { get => m_size; init => m_size = value; }

        /// <summary>
        /// Computed on every read, so a with expression that changes Offset or Size yields a
        /// matching End. For example, Offset 1000 and Size 250 give End 1250. A sum beyond
        /// ulong.MaxValue wraps in an unchecked context.
        /// </summary>
        public ulong End => Offset + Size;

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("Chunk");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns true so ToString adds a space before the closing brace. For Chunk(1000, 4, 0,
        /// 250) it prints Offset = 1000, Samples = 4, Index = 0, Size = 250, End = 1250.
        /// </summary>
        protected virtual bool PrintMembers(System.Text.StringBuilder builder)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("Offset = ");
            builder.Append(this.Offset.ToString());
            builder.Append(", Samples = ");
            builder.Append(this.Samples.ToString());
            builder.Append(", Index = ");
            builder.Append(this.Index.ToString());
            builder.Append(", Size = ");
            builder.Append(this.Size.ToString());
            // End is recomputed here from Offset and Size rather than read from a field.
            builder.Append(", End = ");
            builder.Append(End.ToString());
            return true;
        }

        /// <summary>
        /// End is left out because it follows from Offset and Size, which are already hashed.
        /// Fields are folded in declaration order, each after multiplying by the same constant.
        /// </summary>
        public override int GetHashCode() => (((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(EqualityContract) * -1521134295 + System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(this.m_offset)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_samples)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_index)) * -1521134295 + System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(this.m_size);
        /// <summary>
        /// Compares all four stored fields after the null and contract checks. Two chunks differing
        /// only in Index are unequal.
        /// </summary>
        public virtual bool Equals(Chunk other) => (object)this == (object)other || ((object)other != null && EqualityContract == other.EqualityContract && System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(this.m_offset, other.m_offset) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_samples, other.m_samples) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_index, other.m_index) && System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(this.m_size, other.m_size));
        /// <summary>
        /// Every field is a value type, so a copy made by a with expression shares nothing with the
        /// original.
        /// </summary>
        protected Chunk(Chunk original)
        {
            m_offset = original.m_offset;
            m_samples = original.m_samples;
            m_index = original.m_index;
            m_size = original.m_size;
        }
        /// <summary>
        /// Outputs the four constructor values in constructor order. End is not deconstructed.
        /// </summary>
        public void Deconstruct(out ulong Offset, out uint Samples, out uint Index, out ulong Size)
        {
            Offset = this.Offset;
            Samples = this.Samples;
            Index = this.Index;
            Size = this.Size;
        }
    }
}
