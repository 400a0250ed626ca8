/*
 * Immutable tagged value of a struct type. The value is kept both typed and boxed once here, so
 * callers without the type parameter can read BoxedValue.
 */
namespace GalriRa.DataAccess.Documents
{
    using Qualefen.Extensions;

    public class BitFieldEntry<T> : IBitFieldEntry<T>
        where T : struct
    {
        public BitFieldEntry(string tag, T value)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            Tag = tag;
            BoxedValue = value;
            Value = value;
        }

        public string Tag { get; }

        public object BoxedValue { get; }

        public T Value { get; }
    }
}
