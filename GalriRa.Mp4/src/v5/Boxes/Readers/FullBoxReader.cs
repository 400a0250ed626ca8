/*
 * Base for full boxes, meaning boxes whose content begins with a version and flags. Read validates
 * its arguments, seeks to the content offset, reads the version byte and flags through the
 * injected components reader, and then calls the subclass's ReadBox with those values. The stream
 * is then positioned just past them.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Boxes.Readers;
using Qualefen.Attributes;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public abstract class FullBoxReader<TFullBox> : IFullBoxReader<TFullBox>
        where TFullBox : FullBox
    {
        private readonly IFullBoxComponentsReader m_fullBoxComponentsReader;

        protected FullBoxReader(IFullBoxComponentsReader fullBoxComponentsReader)
        {
            m_fullBoxComponentsReader = fullBoxComponentsReader ?? throw new ArgumentNullException(nameof(fullBoxComponentsReader));
        }

        public TFullBox Read(BoxMetadata boxMetadata, Qualefen.IO.IStreamReader streamReader)
        {
            if (boxMetadata == null)
            {
                throw new ArgumentNullException(nameof(boxMetadata));
            }

            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // The seek comes before the version and flags are read, so the result does not depend
            // on where the stream was left by earlier reads.
            streamReader.Seek(boxMetadata.ContentOffset, System.IO.SeekOrigin.Begin);
            var (version, flags) = m_fullBoxComponentsReader.Read(streamReader);
            return ReadBox(boxMetadata, streamReader, version, flags);
        }

        protected abstract TFullBox ReadBox(
            [ValidatedNotNull]
            BoxMetadata boxMetadata,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader,
            byte version, [ValidatedNotNull]
            IReadOnlyList<byte> flags);
    }
}
