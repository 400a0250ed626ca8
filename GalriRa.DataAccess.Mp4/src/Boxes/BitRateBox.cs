/*
 * Represents a box tagged "btrt" that carries three unsigned 32-bit values: a buffer size, a
 * maximum bit rate and an average bit rate. They are stored as given with no checks. Equality,
 * hashing and the text form all start from Box's FourCC handling and then add these three values
 * in the same fixed order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    [ExcludeFromCodeCoverage]
    public record BitRateBox : Box
    {
        private readonly uint m_bufferSizeDB;
        private readonly uint m_maxBitRate;
        private readonly uint m_avgBitRate;
        /// <summary>
        /// The FourCC is always "btrt" from this constructor. The three values are stored
        /// unchanged, so zero or uint.MaxValue are kept as they are.
        /// </summary>
        public BitRateBox(uint BufferSizeDB, uint MaxBitRate, uint AvgBitRate) : base("btrt")
        {
            this.m_bufferSizeDB = BufferSizeDB;
            this.m_maxBitRate = MaxBitRate;
            this.m_avgBitRate = AvgBitRate;
        }

        /// <summary>
        /// Makes a BitRateBox unequal to a plain Box, or to any other record with its own contract,
        /// even when the FourCC matches.
        /// </summary>
        protected override System.Type EqualityContract => typeof(BitRateBox);

        public uint BufferSizeDB { get => m_bufferSizeDB; init => m_bufferSizeDB = value; }
        public uint MaxBitRate { get => m_maxBitRate; init => m_maxBitRate = value; }
        public uint AvgBitRate { get => m_avgBitRate; init => m_avgBitRate = value; }

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("BitRateBox");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// For new BitRateBox(1, 2, 3), ToString gives BitRateBox { FourCC = btrt, BufferSizeDB =
        /// 1, MaxBitRate = 2, AvgBitRate = 3 }. The ", " is added because Box reports that it
        /// already wrote FourCC.
        /// </summary>
        protected override bool PrintMembers(System.Text.StringBuilder builder)
        {
            if (base.PrintMembers(builder))
            {
                builder.Append(", ");
            }
            builder.Append("BufferSizeDB = ");
            builder.Append(this.BufferSizeDB.ToString());
            builder.Append(", MaxBitRate = ");
            builder.Append(this.MaxBitRate.ToString());
            builder.Append(", AvgBitRate = ");
            builder.Append(this.AvgBitRate.ToString());
            return true;
        }


        /// <summary>
        /// Starts from Box's hash of contract and FourCC. For each value in declaration order, it
        /// multiplies the running hash by a fixed constant and then adds that value's hash, so
        /// swapping MaxBitRate and AvgBitRate normally changes the result.
        /// </summary>
        public override int GetHashCode() => ((base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_bufferSizeDB)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_maxBitRate)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_avgBitRate);


        /// <summary>
        /// Box.Equals returns false for a null other or a differing contract. The &amp;&amp; stops
        /// there, so the field comparisons never read from a null other.
        /// </summary>
        public virtual bool Equals(BitRateBox other) => (object)this == (object)other || (base.Equals((Box)other) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_bufferSizeDB, other.m_bufferSizeDB) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_maxBitRate, other.m_maxBitRate) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_avgBitRate, other.m_avgBitRate));

        /// <summary>
        /// Used by with expressions. It copies FourCC through Box and then the three values.
        /// </summary>
        protected BitRateBox(BitRateBox original) : base((Box)original)
        {
            m_bufferSizeDB = original.m_bufferSizeDB;
            m_maxBitRate = original.m_maxBitRate;
            m_avgBitRate = original.m_avgBitRate;
        }
        /// <summary>
        /// FourCC is left out, so positional patterns bind only the three values, in constructor
        /// order.
        /// </summary>
        public void Deconstruct(out uint BufferSizeDB, out uint MaxBitRate, out uint AvgBitRate)
        {
            BufferSizeDB = this.BufferSizeDB;
            MaxBitRate = this.MaxBitRate;
            AvgBitRate = this.AvgBitRate;
        }
    }
}
