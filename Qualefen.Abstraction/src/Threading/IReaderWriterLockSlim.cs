/*
 * Synchronous, disposable reader/writer lock; entering read or write returns an IReleaser.
 */
using System;

namespace Qualefen.Threading
{
    public interface IReaderWriterLockSlim : IDisposable
    {
        IReleaser EnterRead();
        IReleaser EnterWrite();
    }
}
