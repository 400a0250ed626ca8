using Qualefen.Extensions;
using System.IO;
using System.Reflection;

#nullable enable

namespace Qualefen.Extensions
{
    /// <summary>
    /// Assembly extensions.
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Gets an embedded resource from default namespace with a relative name.
        /// </summary>
        /// <param name="assembly">Assembly.</param>
        /// <param name="relativeName">Relative name.</param>
        /// <param name="rootNamespace">Root namespace (optional, defaults to the assembly name).</param>
        /// <returns>A stream.</returns>
        public static Stream? GetLocalManifestResourceStream(this Assembly assembly, string relativeName, string? rootNamespace = null)
        {
            // Validations
            assembly.ThrowIfNull(nameof(assembly));
            // Unlike relativeName, rootNamespace may be null and then falls back to the assembly's
            // simple name.
            relativeName.ThrowIfNull(nameof(relativeName));

            // Example: assembly "App", name "Data.x.json" looks up "App.Data.x.json"; a missing
            // resource returns null, not an exception.
            return assembly.GetManifestResourceStream($"{rootNamespace ?? assembly.GetName().Name}.{relativeName}");
        }
    }
}
