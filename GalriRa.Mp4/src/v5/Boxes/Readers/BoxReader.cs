/*
 * Base for box readers. Read validates its arguments, moves the stream to the box's content
 * offset, and then calls the subclass's ReadBox. Subclasses can therefore assume a non-null stream
 * positioned at the first content byte, wherever it was before.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Attributes;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public abstract class BoxReader<TBox> : IBoxReader<TBox>
    {
        public TBox Read(BoxMetadata boxMetadata, Qualefen.IO.IStreamReader streamReader)
        {
            if (boxMetadata == null)
            {
                throw new ArgumentNullException(nameof(boxMetadata));
            }

            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // The seek runs before every ReadBox, so readers may be called in any order and the
            // same box can be read again.
            streamReader.Seek(boxMetadata.ContentOffset, SeekOrigin.Begin);
            return ReadBox(boxMetadata, streamReader);
        }

        protected abstract TBox ReadBox(
            [ValidatedNotNull]
            BoxMetadata boxMetadata,
            [ValidatedNotNull]
            Qualefen.IO.IStreamReader streamReader);
    }
}
