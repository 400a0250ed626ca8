/*
 * Holds the primary outing as a notifiable value, loads it from a file path with optional (read,
 * total) progress and cancellation, and resets it with ResetAsync.
 */
using GalriRa.DataAccess.Documents;
using Qualefen.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apex.Core.Workspace;

public interface IWorkspaceContext
{
    IReadOnlyNotifiableValue<IOuting?> PrimaryOuting { get; }

    Task LoadPrimaryOutingAsync(string filePath, IProgress<(long read, long total)>? progress = default(IProgress<(long read, long total)>?), CancellationToken cancellationToken = default);

    Task ResetAsync(CancellationToken cancellationToken = default);
}
