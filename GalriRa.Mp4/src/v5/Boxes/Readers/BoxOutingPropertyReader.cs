/*
 * Base class for typed property readers. It checks the stream, calls the subclass's ReadProperty,
 * and wraps any exception in an Mp4ReadException.
 */
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public abstract class BoxOutingPropertyReader<T> : IBoxOutingPropertyReader<T>
    {
        public IBoxOutingProperty Read(
            string tag,
            MP4PropertyType propertyType,
            IStreamReader streamReader)
        {
            // Derived ReadProperty overrides mark the stream [ValidatedNotNull] and rely on this
            // check having run.
            streamReader.ThrowIfNull(nameof(streamReader));

            try
            {
                return ReadProperty(tag, propertyType, streamReader);
            }
            catch (System.Exception e)
            {
                throw new DataAccess.Mp4.Mp4ReadException($"Unable to read outing property \"{tag}\" of type: {propertyType}", e);
            }
        }

        /// <summary>
        /// An implementation may return null to skip a value it cannot represent. It should still
        /// consume that property's full payload.
        /// </summary>
        protected abstract IBoxOutingProperty<T> ReadProperty(
            string tag,
            MP4PropertyType propertyType,
            IStreamReader streamReader);
    }
}
