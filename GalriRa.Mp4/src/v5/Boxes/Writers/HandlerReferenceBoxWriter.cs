/*
 * Writes the body of a handler reference full box; the header and full-box component writers go to
 * the base FullBoxWriter, and this class supplies only the fields in WriteFullBox. The body is a
 * zero pre-defined word, the handler type as a 32-bit value converted from its FourCC, three zero
 * reserved words, then the name as null-terminated UTF-8, so 20 fixed bytes precede the name.
 */
using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <summary>
    /// Writer for <see cref="HandlerReferenceBox"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "For consistency in layout.")]
    public class HandlerReferenceBoxWriter : FullBoxWriter<HandlerReferenceBox>, IHandlerReferenceBoxWriter
    {
        [ExcludeFromCodeCoverage]
        [UsedImplicitly(ImplicitUseTargetFlags.Itself)]
        public HandlerReferenceBoxWriter(
            IStandardHeaderWriter standardHeaderWriter,
            IFullBoxComponentsWriter fullBoxComponentsWriter,
            IFourCCInterpreter fourCCInterpreter
        ) :
            base(standardHeaderWriter, fullBoxComponentsWriter)
        {
            // The FourCC interpreter is the only dependency this class keeps itself; the other two
            // go to the base constructor.
            m_fourCCInterpreter = fourCCInterpreter.ThrowIfNull("fourCCInterpreter");
        }

        protected override void WriteFullBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] HandlerReferenceBox box)
        {
            // The FourCC is converted before anything is written, so a conversion failure leaves
            // no bytes from this method in the stream.
            uint handlerTypeAsUInt = m_fourCCInterpreter.ConvertToUInt(box.HandlerTypeFourCC);

            // pre-defined value: 0
            streamWriter.WriteUnsignedInt(0);

            // handler_type: FourCC for this handler
            streamWriter.WriteUnsignedInt(handlerTypeAsUInt);

            // reserved 3 x 0
            streamWriter.WriteUnsignedInt(0);
            streamWriter.WriteUnsignedInt(0);
            streamWriter.WriteUnsignedInt(0);

            // Name, null terminated UTF-8 string
            streamWriter.WriteNullTerminatedUtf8String(box.Name);
        }

        private readonly IFourCCInterpreter m_fourCCInterpreter;
    }
}
