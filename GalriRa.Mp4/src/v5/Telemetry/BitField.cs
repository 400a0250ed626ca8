/*
 * Describes one field within a bit-packed value: its tag, the mask of bits it occupies, the named
 * entries the masked bits can hold, and a default entry. The constructor rejects a zero mask,
 * duplicate entry tags, and any entry whose value sets bits outside the mask. It converts every
 * value to ulong for these checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class BitField<TCalibratedValue> : IBitField<TCalibratedValue> where TCalibratedValue :
        struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
    {
        public BitField(string partialTag, TCalibratedValue mask, IBitFieldEntry<TCalibratedValue> defaultEntry, IReadOnlyList<IBitFieldEntry<TCalibratedValue>> entries)
        {
            PartialTag = partialTag.ThrowIfNullOrWhiteSpace(nameof(partialTag));
            Mask = mask;
            DefaultEntry = defaultEntry ?? throw new ArgumentNullException(nameof(defaultEntry));
            Entries = entries ?? throw new ArgumentNullException(nameof(entries));

            var maskValue = mask.ToUInt64(CultureInfo.InvariantCulture);
            if (maskValue == 0)
            {
                throw new TelemetryDataDefinitionException("mask is zero.");
            }

            // The default entry is checked along with the others, so it may not share a tag with
            // any of them.
            var s = new HashSet<string>();
            foreach (var entry in entries.Append(defaultEntry))
            {
                if (!s.Add(entry.PartialTag))
                {
                    throw new TelemetryDataDefinitionException($"entries has multiple elements with tag {entry.PartialTag}.");
                }

                var entryValue = entry.Value.ToUInt64(CultureInfo.InvariantCulture);
                // An entry fits if it has no bits outside the mask: with mask 0x0C, value 0x04
                // passes, while 0x14 fails because 0x14 & 0x0C is 0x04. A value of zero always
                // fits.
                if ((entryValue & maskValue) != entryValue)
                {
                    throw new TelemetryDataDefinitionException($"{entry.PartialTag}'s value does not fit within the mask.");
                }
            }
        }

        #region IBitField<TCalibratedValue> Members

        public string PartialTag { get; }

        IConvertible IBitField.Mask => Mask;
        IBitFieldEntry IBitField.DefaultEntry => DefaultEntry;
        IReadOnlyList<IBitFieldEntry> IBitField.Entries => Entries;

        public TCalibratedValue Mask { get; }
        public IBitFieldEntry<TCalibratedValue> DefaultEntry { get; }
        public IReadOnlyList<IBitFieldEntry<TCalibratedValue>> Entries { get; }

        #endregion
    }
}
