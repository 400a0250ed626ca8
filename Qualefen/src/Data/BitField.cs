/*
 * Describes a named, abbreviated bit field made of a mask, a list of value entries and a default
 * entry. The full constructor rejects a null or empty entry list, a null default, and a blank name
 * or abbreviation. It stores the entries sorted by Value, which both the value indexer and the
 * position-based EntryAt read from.
 */
using System;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Qualefen.Data
{
    public class BitField : IBitField
    {
        /// <summary>
        /// Required for serialization
        /// </summary>
        public BitField() { Entries = new List<IBitFieldEntry>(); }

        public BitField(string name, string abbreviation, int mask, List<IBitFieldEntry> entries, IBitFieldEntry defaultEntry)
        {
            if (entries == null) { throw new ArgumentNullException(nameof(entries)); }
            if (entries.Count == 0) { throw new ArgumentOutOfRangeException(nameof(entries)); }

            Default = defaultEntry ?? throw new ArgumentNullException(nameof(defaultEntry));

            Name = name.ThrowIfNullOrWhiteSpace(nameof(name));
            Abbreviation = abbreviation.ThrowIfNullOrWhiteSpace(nameof(abbreviation));
            Mask = mask;
            // Sorting makes positions follow value order: entries with values 3, 1, 2 end up as 1,
            // 2, 3 at indexes 0, 1, 2.
            Entries = entries.OrderBy(e => e.Value).ToList();
        }

        public string Name { get; set; }

        public string Abbreviation { get; set; }

        public int Mask { get; set; }

        public IBitFieldEntry Default { get; set; }

        public int Count => Entries.Count;

        /// <summary>
        /// Returns null when no entry has this value.
        /// </summary>
        public IBitFieldEntry this[int value] => Entries.FirstOrDefault(e => e.Value == value);

        public IList Values => Entries.Select(e => e.Value).ToList();

        public IList<IBitFieldEntry> Entries { get; }

        public IBitFieldEntry EntryAt(int index) => Entries[index];
    }
}
