/*
 * Writes an outing properties box whose body comes entirely from the injected properties writer;
 * the base BoxWriter receives the standard header writer. The constructor takes the properties
 * writer first and the header writer second, the reverse of the other box writers here, which
 * matters to any code that builds it positionally.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <summary>
    /// Writer for <see cref="OutingPropertiesBox"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Lots of params keeps the layout clearer here.")]
    public class OutingPropertiesBoxWriter : BoxWriter<OutingPropertiesBox>, IOutingPropertiesBoxWriter
    {
        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        public OutingPropertiesBoxWriter(
            IOutingPropertiesWriter outingPropertiesWriter,
            IStandardHeaderWriter standardHeaderWriter
        ) :
            base(standardHeaderWriter)
        {
            m_outingPropertiesWriter = outingPropertiesWriter ?? throw new ArgumentNullException(nameof(outingPropertiesWriter));
        }

        /// <inheritdoc />
        protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] OutingPropertiesBox box)
        {
            // The box adds nothing of its own around the properties; everything in its body comes
            // from this call.
            m_outingPropertiesWriter.WriteProperties(box.OutingProperties, streamWriter);
        }

        private readonly IOutingPropertiesWriter m_outingPropertiesWriter;
    }
}
