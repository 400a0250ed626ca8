/*
 * Creates BitFieldEntry instances behind IBitFieldEntryFactory, so callers need not construct the
 * generic type themselves.
 */
namespace GalriRa.DataAccess.Documents
{
    public class BitFieldEntryFactory : IBitFieldEntryFactory
    {
        public IBitFieldEntry<T> Create<T>(string tag, T value)
            where T : struct => new BitFieldEntry<T>(tag, value);
    }
}
