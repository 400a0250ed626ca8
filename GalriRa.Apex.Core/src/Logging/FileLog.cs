namespace GalriRa.Apex.Core.Logging;

using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using GalriRa.Apps.Logging;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

/// <inheritdoc cref="IFileLog" />
/// <summary>
/// Initializes an instance of the <see cref="FileLog" /> class.
/// </summary>
/// <param name="cancellationSynchronizerFactory">
/// Creates a token for cancelling the last log sync job.
/// </param>
/// <param name="fileLogger">The file logger.</param>
/// <param name="fileLoggerLock">The lock for <paramref name="fileLogger" />.</param>
public class FileLog(
    Func<ICancellationSynchronizer> cancellationSynchronizerFactory,
    Lazy<IFileLogger> fileLogger,
    Owned<IReaderWriterLockSlim> fileLoggerLock) : IFileLog
{
    /// <summary>
    /// The synchronizer is created once per FileLog, so every Initialize call cancels the job left
    /// by the previous one.
    /// </summary>
    private readonly ICancellationSynchronizer m_cancellationSynchronizer =
        cancellationSynchronizerFactory.ThrowIfNull().Invoke();
    private readonly Lazy<IFileLogger> m_fileLogger = fileLogger.ThrowIfNull();
    private readonly Owned<IReaderWriterLockSlim> m_fileLoggerLock = fileLoggerLock.ThrowIfNull();
    private bool m_isDisposed;
    private bool m_isInitialized;
    /// <summary>
    /// The message is argument {0} and the source is {1}, so the source prints first.
    /// </summary>
    private const string s_logMessageFormat = "Source: {1} | {0}";

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and, optionally, managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true" /> to release both managed and unmanaged resources;
    /// <see langword="false" /> to release only unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        // Only the first disposing call releases the lock. Repeat calls and finalizer-path calls
        // do nothing.
        if (!m_isDisposed && disposing)
        {
            m_isDisposed = true;
            m_fileLoggerLock.Dispose();
        }
    }

    /// <inheritdoc />
    public bool IsEnabled { get; private set; }

    /// <inheritdoc />
    public void Initialize(CancellationToken cancellationToken = default)
    {
        // Only the first call does any work. Later calls, even with a new token, return at once.
        if (m_isInitialized)
        {
            return;
        }

        // cancel the previous sync task to reset, and create a new cancellation token
        // for this sync task
        ICancellationTokenSource CancellationTokenSource =
            m_cancellationSynchronizer.CancelAndCreate();

        // cancel this new sync task when the application token is cancelled to unwind
        // this routine
        cancellationToken.Register(CancellationTokenSource.Cancel);

        // The flag is set before the write lock and logger setup, so if setup throws, a later call
        // will not retry it.
        m_isInitialized = true;

        using IReleaser _ = m_fileLoggerLock.Value.EnterWrite();

        // The write lock keeps readers in Log out while the logger starts. IsEnabled flips only
        // after Initialize succeeds.
        if (!IsEnabled)
        {
            m_fileLogger.Value.Initialize();
            IsEnabled = true;
        }

        // Cancellation is checked only after setup, so a cancelled token still leaves the logger
        // enabled before this throws.
        cancellationToken.ThrowIfCancellationRequested();
    }

    /// <inheritdoc />
    public void Log(
        LogSeverity severity,
        [Localizable(false)] string message,
        [CallerMemberName] string? source = null)
    {
        // Calls before Initialize are dropped silently, not queued.
        if (!IsEnabled)
        {
            return;
        }

        using IReleaser _ = m_fileLoggerLock.Value.EnterRead();

        // Logging writes under the read lock, so several calls can run at once but never during
        // initialization.
        m_fileLogger.Value.Log(
            severity,
            string.Format(
                CultureInfo.InvariantCulture,
                s_logMessageFormat,
                message,
                source));
    }

    /// <inheritdoc />
    public void LogException(Exception exception)
    {
        // A null exception throws even while the logger is disabled.
        exception.ThrowIfNull();

        if (!IsEnabled)
        {
            return;
        }

        using IReleaser _ = m_fileLoggerLock.Value.EnterRead();

        m_fileLogger.Value.LogError(exception);
    }

    /// <inheritdoc />
    public void LogCriticalException(Exception exception)
    {
        exception.ThrowIfNull();

        if (!IsEnabled)
        {
            return;
        }

        using IReleaser _ = m_fileLoggerLock.Value.EnterRead();

        m_fileLogger.Value.LogFatal(exception);
    }
}
