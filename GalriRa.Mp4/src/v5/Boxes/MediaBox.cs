/*
 * Bundles the three parts of a box coded "mdia": a media header, a handler reference and a media
 * information box. Each part is set by the constructor or replaced through its init property in a
 * with-expression. Deconstruct hands all three back in the same order.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record MediaBox : Box
    {
        private readonly MediaHeaderBox mediaHeaderBox;
        private readonly HandlerReferenceBox handlerReferenceBox;
        private readonly MediaInformationBox mediaInformationBox;

        /// <summary>
        /// No argument is checked, so a null part is stored as null.
        /// </summary>
        public MediaBox(MediaHeaderBox MediaHeaderBox, HandlerReferenceBox HandlerReferenceBox, MediaInformationBox MediaInformationBox) : base("mdia")
        {
            mediaHeaderBox = MediaHeaderBox;
            handlerReferenceBox = HandlerReferenceBox;
            mediaInformationBox = MediaInformationBox;
        }

        public MediaHeaderBox MediaHeaderBox
        {
            get => mediaHeaderBox;
            init => mediaHeaderBox = value;
        }

        public HandlerReferenceBox HandlerReferenceBox
        {
            get => handlerReferenceBox;
            init => handlerReferenceBox = value;
        }

        public MediaInformationBox MediaInformationBox
        {
            get => mediaInformationBox;
            init => mediaInformationBox = value;
        }

        /// <summary>
        /// A three-variable positional pattern binds header, then handler, then information,
        /// matching the constructor's order.
        /// </summary>
        public void Deconstruct(out MediaHeaderBox MediaHeaderBox, out HandlerReferenceBox HandlerReferenceBox, out MediaInformationBox MediaInformationBox)
        {
            MediaHeaderBox = this.MediaHeaderBox;
            HandlerReferenceBox = this.HandlerReferenceBox;
            MediaInformationBox = this.MediaInformationBox;
        }
    }
}
