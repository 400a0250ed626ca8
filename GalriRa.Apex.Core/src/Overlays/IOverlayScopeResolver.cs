/*
 * Try-pattern lookup of an owned overlay scope for an outing; scope is non-null whenever the
 * method returns true.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Documents;
using Autofac.Features.OwnedInstances;

namespace GalriRa.Apex.Core.Overlays;

public interface IOverlayScopeResolver
{
    bool TryResolve(IOuting outing, [NotNullWhen(true)] out Owned<IOverlayScope>? scope);
}
