/*
 * Sample entry carrying a list of raw bytes; null is rejected, while an empty list is accepted and
 * kept as given.
 */
using Qualefen.Extensions;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4
{
    public class HintSampleEntry : SampleEntry, IHintSampleEntry
    {
        public HintSampleEntry(ushort dataReferenceIndex, IReadOnlyList<byte> data) : base(dataReferenceIndex)
        {
            Data = data ?? throw new System.ArgumentNullException(nameof(data));
        }

        public IReadOnlyList<byte> Data { get; }
    }
}
