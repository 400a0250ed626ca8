/*
 * Creates a reader/writer lock, which is non-recursive unless recursive is true.
 */
namespace Qualefen.Threading
{
    public delegate IReaderWriterLockSlim ReaderWriterLockSlimFactory( bool recursive = false );
}
