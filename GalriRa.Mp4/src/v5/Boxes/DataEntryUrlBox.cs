/*
 * Holds one location string in a full box coded "url ", with flags and version handled by the
 * FullBox base.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record DataEntryUrlBox : FullBox
    {
        private readonly string location;

        public DataEntryUrlBox(string Location, IReadOnlyList<byte> Flags, byte Version) : base("url ", Flags, Version)
        {
            location = Location;
        }

        public string Location
        {
            get => location;
            init => location = value;
        }

        /// <summary>
        /// Yields values in constructor order, so a positional pattern reads location, then flags,
        /// then version.
        /// </summary>
        public void Deconstruct(out string Location, out IReadOnlyList<byte> Flags, out byte Version)
        {
            Location = this.Location;
            Flags = base.Flags;
            Version = base.Version;
        }
    }
}
