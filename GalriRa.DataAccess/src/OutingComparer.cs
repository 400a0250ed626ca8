/*
 * Orders outings by created time, breaking ties by id. A null sorts before any outing, and an
 * outing compared with itself returns 0 without reading its fields. Instance shares one comparer.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Orders outings chronologically by creation time, then by id.
    /// </summary>
    public interface IOutingComparer : IComparer<IOuting>
    {
    }

    public class OutingComparer : Comparer<IOuting>, IOutingComparer
    {
        public static OutingComparer Instance { get; } = new OutingComparer();

        public override int Compare(IOuting x, IOuting y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x is null) return -1;
            if (y is null) return 1;

            int result = x.CreatedTime.CompareTo(y.CreatedTime);
            return result != 0 ? result : x.Id.CompareTo(y.Id);
        }
    }
}
