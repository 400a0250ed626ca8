using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Boxes;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BoxOutingPropertyConverterFactory"/> class.
    /// </summary>
    /// <param name="outingPropertyFactory">The outing property factory.</param>
    public class BoxOutingPropertyConverterFactory(IOutingPropertyFactory outingPropertyFactory) : IBoxOutingPropertyConverterFactory
    {
        /// <summary>
        /// Shared by every converter this factory creates; a null argument fails at construction.
        /// </summary>
        private readonly IOutingPropertyFactory m_outingPropertyFactory =
            outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
        /// <summary>
        /// Creates a converter for the specific <see cref="T"/> type and MP4 property type.
        /// </summary>
        /// <typeparam name="T">
        /// The global type of the MP4 property. <see cref="MP4PropertyType" />
        /// when not using <see cref="MP4PropertyType.SIValue" />.
        /// </typeparam>
        /// <param name="mp4PropertyType">Type of MP4 property.</param>
        /// <returns>
        /// An instance of an <see cref="IBoxOutingPropertyConverter" />
        /// specific to the MP4 property value type.
        /// </returns>
        public IBoxOutingPropertyConverter Create<T>(MP4PropertyType mp4PropertyType) =>
            new BoxOutingPropertyConverter<T>(mp4PropertyType, m_outingPropertyFactory);
    }
}
