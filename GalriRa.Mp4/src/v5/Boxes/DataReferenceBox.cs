/*
 * Groups a list of DataEntryUrlBox entries under the full box code "dref". The list is kept as
 * passed, so an empty list gives a box with no entries.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record DataReferenceBox : FullBox
    {
        private readonly IReadOnlyList<DataEntryUrlBox> boxes;
        public DataReferenceBox(IReadOnlyList<DataEntryUrlBox> Boxes, IReadOnlyList<byte> Flags, byte Version) : base("dref", Flags, Version)
        {
            boxes = Boxes;
        }

        public IReadOnlyList<DataEntryUrlBox> Boxes
        {
            get => boxes;
            init => boxes = value;
        }

        /// <summary>
        /// Order matches the constructor: entries, then flags, then version.
        /// </summary>
        public void Deconstruct(out IReadOnlyList<DataEntryUrlBox> Boxes, out IReadOnlyList<byte> Flags, out byte Version)
        {
            Boxes = this.Boxes;
            Flags = base.Flags;
            Version = base.Version;
        }
    }
}
