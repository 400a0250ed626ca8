using System;
using System.IO;

namespace Qualefen.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Gets a locally available (within this assembly, and relative to the type (like a namespace)) manifest resource.
        /// </summary>
        /// <param name="type">Type to identify the assembly to load the resource from.</param>
        /// <param name="relativeName">Name of the resource to identify the manifest resource, relative to the type's namespace.</param>
        public static Stream GetLocalManifestResourceStream(this Type type, string relativeName)
        {
            type.ThrowIfNull();
            var assembly = type.Assembly;
            // The name is resolved against the type's namespace, so "a.txt" from N.T looks up
            // "N.a.txt". Returns null when no such resource exists.
            return assembly.GetManifestResourceStream(type, relativeName);
        }
    }
}
