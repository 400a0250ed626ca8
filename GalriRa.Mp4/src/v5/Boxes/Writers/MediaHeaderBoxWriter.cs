/*
 * Writes the body of a media header full box in one of two layouts chosen by box.Version. Version
 * 1 writes the creation time, modification time and duration as 64-bit values around a 32-bit
 * timescale, 28 bytes in all. Version 0 writes all four as 32-bit values, 16 bytes, after
 * rejecting any time or duration that does not fit. Both layouts end with the 16-bit language code
 * and a zero 16-bit pre-defined field.
 */
using JetBrains.Annotations;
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
    /// Writer for <see cref="MediaHeaderBox"/>
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "For consistency in layout.")]
    public class MediaHeaderBoxWriter : FullBoxWriter<MediaHeaderBox>, IMediaHeaderBoxWriter
    {
        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        [UsedImplicitly(ImplicitUseTargetFlags.Itself)]
        public MediaHeaderBoxWriter(
            IStandardHeaderWriter standardHeaderWriter,
            IFullBoxComponentsWriter fullBoxComponentsWriter
        ) :
            base(standardHeaderWriter, fullBoxComponentsWriter)
        {
        }

        /// <inheritdoc/>
        protected override void WriteFullBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] MediaHeaderBox box)
        {
            // The timescale is written as 32 bits in both versions, so it is range-checked once
            // here, before the version switch. A timescale that is too large throws
            // ArgumentOutOfRangeException even when the version is also unrecognised.
            if (box.Timescale > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Timescale is too large for the header.");
            }

            if (box.Version == 1)
            {
                WriteVersion1Box(streamWriter, box);
            }
            else if (box.Version == 0)
            {
                WriteVersion0Box(streamWriter, box);
            }
            else
            {
                // Only versions 0 and 1 are written; any other version throws here, before the
                // language code.
                throw new ArgumentException($"Unrecognised media header box version: {box.Version}", "box");
            }

            streamWriter.WriteUnsignedShort(box.LanguageCode);

            // Pre-defined
            streamWriter.WriteUnsignedShort(0);
        }

        private static void WriteVersion1Box(IStreamWriter streamWriter, MediaHeaderBox box)
        {
            streamWriter.WriteUnsignedLong(box.CreationTime);
            streamWriter.WriteUnsignedLong(box.ModificationTime);
            streamWriter.WriteUnsignedInt((uint)box.Timescale);
            streamWriter.WriteUnsignedLong(box.Duration);
        }

        private static void WriteVersion0Box(IStreamWriter streamWriter, MediaHeaderBox box)
        {
            // All three range checks finish before the first write, so an out-of-range value
            // leaves no fields of this method in the stream. For example, a creation time of
            // 5,000,000,000 exceeds uint.MaxValue (4,294,967,295) and throws here, while a version
            // 1 box writes it unchanged.
            if (box.CreationTime > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Creation Time is too large for a Version 0 header.");
            }

            if (box.ModificationTime > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Modification Time is too large for a Version 0 header.");
            }

            if (box.Duration > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("box", "Duration is too large for a Version 0 header.");
            }

            // Version 0 holds the times as 32-bit values, need to cast to this
            streamWriter.WriteUnsignedInt((uint)box.CreationTime);
            streamWriter.WriteUnsignedInt((uint)box.ModificationTime);
            streamWriter.WriteUnsignedInt((uint)box.Timescale);
            streamWriter.WriteUnsignedInt((uint)box.Duration);
        }
    }
}
