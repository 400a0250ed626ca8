using Qualefen;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.Threading;
using Microsoft.Maui;
#if WINDOWS
using Windows.Media.Playback;
#endif

namespace GalriRa.UI.Video;

/// <summary>
/// Orders seeks and play or pause requests: a new seek cancels the previous one, and play or pause
/// waits for the current seek to finish.
/// </summary>
public class VideoPlayerRendererWorkQueue : IDisposable
{
    readonly Func<ICancellationTokenSource> m_cancellationTokenSourceFactory;
    ICancellationTokenSource? m_currentSeekCancellationTokenSource;

    Action? m_nextPlayOrPauseJob;

    public VideoPlayerRendererWorkQueue(Func<ICancellationTokenSource> cancellationTokenSourceFactory)
    {
        m_cancellationTokenSourceFactory = cancellationTokenSourceFactory.ThrowIfNull(nameof(cancellationTokenSourceFactory));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Flush();
        }
    }

    /// <summary>
    /// Only the latest deferred play or pause request is kept, and earlier ones are dropped.
    /// </summary>
    public void EnqueuePlayOrPause(Action job)
    {
        job.ThrowIfNull(nameof(job));
        if (m_currentSeekCancellationTokenSource == null)
        {
            job();
        }
        else
        {
            m_nextPlayOrPauseJob = job;
        }
    }

    public void EnqueueSeek(Func<CancellationToken, Task> job)
    {
        job.ThrowIfNull(nameof(job));
        m_currentSeekCancellationTokenSource?.Cancel();
        m_currentSeekCancellationTokenSource?.Dispose();
        m_currentSeekCancellationTokenSource = m_cancellationTokenSourceFactory();
        EnqueueSeekInternal(job, m_currentSeekCancellationTokenSource?.Token ?? CancellationToken.None);
    }

    /// <summary>
    /// Resumes on the captured context so the follow-up job runs on the caller's thread, and a
    /// cancelled seek leaves the pending job to the seek that replaced it.
    /// </summary>
    private async void EnqueueSeekInternal(Func<CancellationToken, Task> job, CancellationToken cancellationToken)
    {
        var seekCancellationTokenSource = m_currentSeekCancellationTokenSource;
        var completed = false;
        try
        {
            await job(cancellationToken).ConfigureAwait(true);
            completed = true;
        }
        catch (OperationCanceledException) { }
        catch (Exception)
        {
            // A failed seek still ends, so the pending job is not held back.
            completed = true;
        }

        if (completed && seekCancellationTokenSource == m_currentSeekCancellationTokenSource)
        {
            // The token source is not disposed here, it is only released.
            m_currentSeekCancellationTokenSource = null;
            if (m_nextPlayOrPauseJob != null)
            {
                m_nextPlayOrPauseJob();
                m_nextPlayOrPauseJob = null;
            }
        }
    }

    public void Flush()
    {
        m_currentSeekCancellationTokenSource?.Cancel();
        m_currentSeekCancellationTokenSource?.Dispose();
        m_currentSeekCancellationTokenSource = null;
        m_nextPlayOrPauseJob = null;
    }
}
