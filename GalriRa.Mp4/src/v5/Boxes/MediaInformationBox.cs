/*
 * Holds a data information box and a sample table typed to IGalriRaSampleEntry under the code
 * "minf", passing flags and version to the FullBox base. The constructor, the init properties and
 * Deconstruct all use the same two backing fields.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record MediaInformationBox : FullBox
    {
        private readonly DataInformationBox dataInformationBox;
        /// <summary>
        /// Sample entries are fixed to IGalriRaSampleEntry, so a table built for a different entry
        /// type cannot be stored here.
        /// </summary>
        private readonly SampleTableBox<IGalriRaSampleEntry> sampleTableBox;
        public MediaInformationBox(DataInformationBox DataInformationBox, SampleTableBox<IGalriRaSampleEntry> SampleTableBox, IReadOnlyList<byte> Flags, byte Version) : base("minf", Flags, Version)
        {
            dataInformationBox = DataInformationBox;
            sampleTableBox = SampleTableBox;
        }

        public DataInformationBox DataInformationBox
        {
            get => dataInformationBox;
            init => dataInformationBox = value;
        }

        public SampleTableBox<IGalriRaSampleEntry> SampleTableBox
        {
            get => sampleTableBox;
            init => sampleTableBox = value;
        }

        /// <summary>
        /// Returns the two nested boxes before flags and version, the same order the constructor
        /// takes them.
        /// </summary>
        public void Deconstruct(out DataInformationBox DataInformationBox, out SampleTableBox<IGalriRaSampleEntry> SampleTableBox, out IReadOnlyList<byte> Flags, out byte Version)
        {
            DataInformationBox = this.DataInformationBox;
            SampleTableBox = this.SampleTableBox;
            Flags = base.Flags;
            Version = base.Version;
        }
    }
}
