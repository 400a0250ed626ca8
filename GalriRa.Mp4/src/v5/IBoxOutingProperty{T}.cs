/*
 * Typed outing property that exposes Value as a covariant T alongside the untyped BoxedValue.
 */
namespace GalriRa.Mp4.v5;

public interface IBoxOutingProperty<out T> : IBoxOutingProperty
{
    T Value { get; }
}
