/*
 * Opens an embedded resource from the type's assembly, with the name scoped by the type's
 * namespace; returns null if absent.
 */
using System;
using System.IO;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Extensions;

public static class TypeExtensions
{
    public static Stream GetManifestResourceStream(this Type type, string name)
    {
        type.ThrowIfNull(nameof(type));

        var assembly = type.Assembly;

        return assembly.GetManifestResourceStream(type, name);
    }
}
