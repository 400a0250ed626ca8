/*
 * Extends a vector measurement with an Update method keyed by tag.
 */
namespace Qualefen.Data
{
    public interface IMutableVectorMeasurement : IVectorMeasurement
    {
        void Update(string tag, IMeasurement measurement);
    }
}
