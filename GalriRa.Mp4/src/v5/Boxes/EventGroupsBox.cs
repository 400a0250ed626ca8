/*
 * Specialises DictionaryBox to ushort keys and string values under the code "adeg". The same
 * dictionary is stored both in the base and in this record's own field.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record EventGroupsBox : DictionaryBox<ushort, string>
    {
        private readonly IReadOnlyDictionary<ushort, string> identifiedTags;
        public EventGroupsBox(IReadOnlyDictionary<ushort, string> IdentifiedTags) : base("adeg", IdentifiedTags)
        {
            identifiedTags = IdentifiedTags;
        }

        /// <summary>
        /// Both properties start as one dictionary, but setting IdentifiedTags through init leaves
        /// the base Dictionary unchanged.
        /// </summary>
        public IReadOnlyDictionary<ushort, string> IdentifiedTags
        {
            get => identifiedTags;
            init => identifiedTags = value;
        }

        public void Deconstruct(out IReadOnlyDictionary<ushort, string> IdentifiedTags)
        {
            IdentifiedTags = this.IdentifiedTags;
        }
    }
}
