/*
 * Autofac-startable exception handler that exposes the Sentry id of a captured exception and can
 * be stopped.
 */
using Autofac;
using Sentry;

namespace GalriRa.Apex.Core.Services;

public interface IExceptionHandlerService : IStartable
{
    SentryId? CapturedExceptionSentryId { get; }

    void Stop();
}
