using System.Collections.Generic;
using System.Threading.Tasks;
using Qualefen.Extensions;

namespace Qualefen.Threading
{
    /// <summary>
    /// An asynchronous reader/writer lock: many readers or one writer. A waiting writer goes before readers that
    /// arrive after it, and when a writer releases, the next waiting writer goes before waiting readers.
    /// Not thread-affine, so a lock may be released on another thread than the one that took it.
    /// </summary>
    public class ReaderWriterLock : IReaderWriterLock
    {
        private readonly object m_lock = new();
        private readonly Queue<TaskCompletionSource<IReleaser>> m_waitingWriters = new();
        private readonly IReleaser m_readerReleaser;
        private readonly IReleaser m_writerReleaser;
        private TaskCompletionSource<IReleaser> m_waitingReaders = CreateWaiter();
        private int m_waitingReaderCount;
        // 0 when free, -1 while a writer holds the lock, otherwise the number of readers holding it.
        private int m_status;

        public ReaderWriterLock(IReleaserFactory releaserFactory)
        {
            releaserFactory.ThrowIfNull(nameof(releaserFactory));

            m_readerReleaser = releaserFactory.Create(ReaderRelease);
            m_writerReleaser = releaserFactory.Create(WriterRelease);
        }

        public Task<IReleaser> ReaderLockAsync()
        {
            lock (m_lock)
            {
                if (m_status >= 0 && m_waitingWriters.Count == 0)
                {
                    m_status++;
                    return Task.FromResult(m_readerReleaser);
                }

                m_waitingReaderCount++;
                return m_waitingReaders.Task;
            }
        }

        public Task<IReleaser> WriterLockAsync()
        {
            lock (m_lock)
            {
                if (m_status == 0)
                {
                    m_status = -1;
                    return Task.FromResult(m_writerReleaser);
                }

                var waiter = CreateWaiter();
                m_waitingWriters.Enqueue(waiter);
                return waiter.Task;
            }
        }

        private void ReaderRelease()
        {
            TaskCompletionSource<IReleaser> writer = null;

            lock (m_lock)
            {
                m_status--;

                if (m_status == 0 && m_waitingWriters.Count > 0)
                {
                    m_status = -1;
                    writer = m_waitingWriters.Dequeue();
                }
            }

            writer?.SetResult(m_writerReleaser);
        }

        private void WriterRelease()
        {
            TaskCompletionSource<IReleaser> waiter = null;
            IReleaser releaser = null;

            lock (m_lock)
            {
                if (m_waitingWriters.Count > 0)
                {
                    waiter = m_waitingWriters.Dequeue();
                    releaser = m_writerReleaser;
                }
                else if (m_waitingReaderCount > 0)
                {
                    waiter = m_waitingReaders;
                    releaser = m_readerReleaser;
                    m_status = m_waitingReaderCount;
                    m_waitingReaderCount = 0;
                    m_waitingReaders = CreateWaiter();
                }
                else
                {
                    m_status = 0;
                }
            }

            waiter?.SetResult(releaser);
        }

        // Continuations run on the thread pool, so a release never runs the next holder's code inline.
        private static TaskCompletionSource<IReleaser> CreateWaiter()
            => new(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}
