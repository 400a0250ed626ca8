/*
 * Typed SI value that exposes Value alongside the untyped BoxedValue.
 */
namespace GalriRa.Mp4.v5;

public interface ISiValue<T> : ISiValue
{
    T Value { get; }
}
