/*
 * Self-typed clone contract: the constraint makes Clone return the implementing type.
 */
namespace Qualefen.Data
{
    public interface ICloneable<T> where T : ICloneable<T>
    {
        T Clone();
    }
}
