/*
 * Wraps exactly one DataReferenceBox in a box coded "dinf". It is exposed through the constructor
 * argument, an init property and Deconstruct.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record DataInformationBox : Box
    {
        private readonly DataReferenceBox dataReferenceBox;

        public DataInformationBox(DataReferenceBox DataReferenceBox) : base("dinf")
        {
            dataReferenceBox = DataReferenceBox;
        }

        /// <summary>
        /// The init accessor lets a with-expression swap the nested reference box while the
        /// four-character code stays the same.
        /// </summary>
        public DataReferenceBox DataReferenceBox
        {
            get => dataReferenceBox;
            init => dataReferenceBox = value;
        }

        public void Deconstruct(out DataReferenceBox DataReferenceBox)
        {
            DataReferenceBox = this.DataReferenceBox;
        }
    }
}
