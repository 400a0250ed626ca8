/*
 * Represents a box tagged "clap" holding eight unsigned 32-bit values, arranged as four N/D pairs:
 * clean aperture width, clean aperture height, horizontal offset and vertical offset. Each value
 * goes through the constructor into a readonly field and is exposed through an init property.
 * Printing, hashing, equality, copying and deconstruction all use the values in that same order.
 * The Box base supplies the FourCC and its share of each of those members, so a new field has to
 * be added to every one of them for equality and hashing to stay consistent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    [ExcludeFromCodeCoverage]
    public record CleanApertureBox : Box
    {
        /// <summary>
        /// Each of these fields is written only by the constructor, the copy constructor or an init
        /// accessor, so an instance does not change once it is initialized.
        /// </summary>
        private readonly uint m_cleanApertureWidthN;
        private readonly uint m_cleanApertureWidthD;
        private readonly uint m_cleanApertureHeightN;
        private readonly uint m_cleanApertureHeightD;
        private readonly uint m_horizOffN;
        private readonly uint m_horizOffD;
        private readonly uint m_vertOffN;
        private readonly uint m_vertOffD;
        /// <summary>
        /// Parameters come as four N/D pairs in the order width, height, horizontal offset and
        /// vertical offset. None is checked, so zero in any position is stored as given. The FourCC
        /// is fixed to "clap".
        /// </summary>
        public CleanApertureBox(uint CleanApertureWidthN, uint CleanApertureWidthD, uint CleanApertureHeightN, uint CleanApertureHeightD, uint HorizOffN, uint HorizOffD, uint VertOffN, uint VertOffD) : base("clap")
        {
            m_cleanApertureWidthN = CleanApertureWidthN;
            m_cleanApertureWidthD = CleanApertureWidthD;
            m_cleanApertureHeightN = CleanApertureHeightN;
            m_cleanApertureHeightD = CleanApertureHeightD;
            m_horizOffN = HorizOffN;
            m_horizOffD = HorizOffD;
            m_vertOffN = VertOffN;
            m_vertOffD = VertOffD;
        }

        /// <summary>
        /// Keeps a CleanApertureBox unequal to a plain Box or another box record that shares its
        /// FourCC.
        /// </summary>
        protected override System.Type EqualityContract => typeof(CleanApertureBox);

        public uint CleanApertureWidthN { get => m_cleanApertureWidthN; init => m_cleanApertureWidthN = value; }
        public uint CleanApertureWidthD { get => m_cleanApertureWidthD; init => m_cleanApertureWidthD = value; }
        public uint CleanApertureHeightN { get => m_cleanApertureHeightN; init => m_cleanApertureHeightN = value; }
        public uint CleanApertureHeightD { get => m_cleanApertureHeightD; init => m_cleanApertureHeightD = value; }
        public uint HorizOffN { get => m_horizOffN; init => m_horizOffN = value; }
        public uint HorizOffD { get => m_horizOffD; init => m_horizOffD = value; }
        public uint VertOffN { get => m_vertOffN; init => m_vertOffN = value; }
        public uint VertOffD { get => m_vertOffD; init => m_vertOffD = value; }

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("CleanApertureBox");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes FourCC through Box and then all eight values. For example, new
        /// CleanApertureBox(1, 2, 3, 4, 5, 6, 7, 8) prints CleanApertureBox { FourCC = clap,
        /// CleanApertureWidthN = 1, CleanApertureWidthD = 2, and so on, ending with VertOffD = 8 }.
        /// </summary>
        protected override bool PrintMembers(System.Text.StringBuilder builder)
        {
            if (base.PrintMembers(builder))
            {
                builder.Append(", ");
            }
            builder.Append("CleanApertureWidthN = ");
            builder.Append(this.CleanApertureWidthN.ToString());
            builder.Append(", CleanApertureWidthD = ");
            builder.Append(this.CleanApertureWidthD.ToString());
            builder.Append(", CleanApertureHeightN = ");
            builder.Append(this.CleanApertureHeightN.ToString());
            builder.Append(", CleanApertureHeightD = ");
            builder.Append(this.CleanApertureHeightD.ToString());
            builder.Append(", HorizOffN = ");
            builder.Append(this.HorizOffN.ToString());
            builder.Append(", HorizOffD = ");
            builder.Append(this.HorizOffD.ToString());
            builder.Append(", VertOffN = ");
            builder.Append(this.VertOffN.ToString());
            builder.Append(", VertOffD = ");
            builder.Append(this.VertOffD.ToString());
            return true;
        }


        /// <summary>
        /// Starts from Box's hash and folds in the eight values in field order, multiplying the
        /// running hash by a fixed constant before each addition. Swapping two values such as
        /// CleanApertureWidthN and CleanApertureWidthD therefore normally gives a different hash.
        /// </summary>
        public override int GetHashCode() => (((((((base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_cleanApertureWidthN)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_cleanApertureWidthD)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_cleanApertureHeightN)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_cleanApertureHeightD)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_horizOffN)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_horizOffD)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_vertOffN)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.m_vertOffD);


        /// <summary>
        /// Box.Equals rejects null and a different contract first. The eight values are then
        /// compared in field order, and the first mismatch ends the check with false.
        /// </summary>
        public virtual bool Equals(CleanApertureBox other) => (object)this == (object)other || (base.Equals((Box)other) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_cleanApertureWidthN, other.m_cleanApertureWidthN) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_cleanApertureWidthD, other.m_cleanApertureWidthD) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_cleanApertureHeightN, other.m_cleanApertureHeightN) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_cleanApertureHeightD, other.m_cleanApertureHeightD) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_horizOffN, other.m_horizOffN) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_horizOffD, other.m_horizOffD) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_vertOffN, other.m_vertOffN) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.m_vertOffD, other.m_vertOffD));

        /// <summary>
        /// Called by with expressions. Because every field is a uint, the copy holds no references
        /// shared with the original.
        /// </summary>
        protected CleanApertureBox(CleanApertureBox original) : base((Box)original)
        {
            m_cleanApertureWidthN = original.m_cleanApertureWidthN;
            m_cleanApertureWidthD = original.m_cleanApertureWidthD;
            m_cleanApertureHeightN = original.m_cleanApertureHeightN;
            m_cleanApertureHeightD = original.m_cleanApertureHeightD;
            m_horizOffN = original.m_horizOffN;
            m_horizOffD = original.m_horizOffD;
            m_vertOffN = original.m_vertOffN;
            m_vertOffD = original.m_vertOffD;
        }
        /// <summary>
        /// Outputs the values in constructor order without FourCC, so an eight-variable
        /// deconstruction lines up one-to-one with the constructor's arguments.
        /// </summary>
        public void Deconstruct(out uint CleanApertureWidthN, out uint CleanApertureWidthD, out uint CleanApertureHeightN, out uint CleanApertureHeightD, out uint HorizOffN, out uint HorizOffD, out uint VertOffN, out uint VertOffD)
        {
            CleanApertureWidthN = this.CleanApertureWidthN;
            CleanApertureWidthD = this.CleanApertureWidthD;
            CleanApertureHeightN = this.CleanApertureHeightN;
            CleanApertureHeightD = this.CleanApertureHeightD;
            HorizOffN = this.HorizOffN;
            HorizOffD = this.HorizOffD;
            VertOffN = this.VertOffN;
            VertOffD = this.VertOffD;
        }
    }
}
