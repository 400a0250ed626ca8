/*
 * Base record for every box, identified by a four-character code string. Derived boxes pass their
 * code to this constructor and extend equality, hashing and printing by calling these members
 * first. EqualityContract makes boxes equal only when their contracts match as well as their
 * fields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Text;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    [ExcludeFromCodeCoverage]
    public record Box
    {
        private readonly string m_fourCC;
        /// <summary>
        /// No check is made on FourCC, so null or a string of any length is stored.
        /// </summary>
        public Box(string FourCC)
        {
            m_fourCC = FourCC;
        }

        protected virtual System.Type EqualityContract => typeof(Box);

        public string FourCC { get => m_fourCC; init => m_fourCC = value; }

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("Box");
            stringBuilder.Append(" { ");
            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool PrintMembers(System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException rather than overflowing the stack when
            // printing nested members recurses too deeply.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("FourCC = ");
            // A null FourCC appends nothing, giving Box { FourCC =  }.
            builder.Append((object)FourCC);
            return true;
        }


        /// <summary>
        /// The contract's hash is mixed in, so a Box and a BitRateBox with the same FourCC usually
        /// hash differently.
        /// </summary>
        public override int GetHashCode() => System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(EqualityContract) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(m_fourCC);

        /// <summary>
        /// The same instance gives true at once. Otherwise a null other or a differing contract
        /// gives false before FourCC is compared ordinally and case-sensitively.
        /// </summary>
        public virtual bool Equals(Box other) => (object)this == (object)other || ((object)other != null && EqualityContract == other.EqualityContract && System.Collections.Generic.EqualityComparer<string>.Default.Equals(m_fourCC, other.m_fourCC));

        /// <summary>
        /// Invoked for with expressions, here and by every derived copy constructor through
        /// base(original).
        /// </summary>
        protected Box(Box original)
        {
            m_fourCC = original.m_fourCC;
        }
        public void Deconstruct(out string FourCC)
        {
            FourCC = this.FourCC;
        }
    }
}
