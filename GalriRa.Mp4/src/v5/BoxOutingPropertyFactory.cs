using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Box outing property object factory.
    /// </summary>
    public class BoxOutingPropertyFactory : IBoxOutingPropertyFactory
    {
        /// <inheritdoc />
        public IBoxOutingProperty<T> Create<T>(T value, string tag, MP4PropertyType propertyType)
        {
            // An invalid tag makes the property constructor throw, so this factory throws too.
            return new BoxOutingProperty<T>(value, tag, propertyType);
        }
    }
}
