/*
 * Generic box that pairs a caller-chosen four-character code with a read-only dictionary. The code
 * goes to the Box base and the dictionary is stored as passed.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Boxes
{
    public record DictionaryBox<TKey, TValue> : Box
    {
        private readonly IReadOnlyDictionary<TKey, TValue> dictionary;

        public DictionaryBox(string FourCC, IReadOnlyDictionary<TKey, TValue> Dictionary) : base(FourCC)
        {
            dictionary = Dictionary;
        }

        public IReadOnlyDictionary<TKey, TValue> Dictionary
        {
            get => dictionary;
            init => dictionary = value;
        }

        /// <summary>
        /// The code comes first, so deconstruction mirrors the constructor's argument order.
        /// </summary>
        public void Deconstruct(out string FourCC, out IReadOnlyDictionary<TKey, TValue> Dictionary)
        {
            FourCC = base.FourCC;
            Dictionary = this.Dictionary;
        }
    }
}
