using System;
using System.Reflection;
using System.Linq;

namespace Qualefen.Infrastructure
{
    public class AssemblyInfoReader : IAssemblyInfoReader
    {
        public AssemblyInfoReader(Assembly assembly)
        {
            if (assembly == null) { throw new ArgumentNullException(nameof(assembly)); }

            ApplicationName = GetAttributeValue(assembly, typeof(AssemblyProductAttribute));
            ApplicationVersion = GetAttributeValue(assembly, typeof(AssemblyInformationalVersionAttribute));
            ApplicationCopyright = GetAttributeValue(assembly, typeof(AssemblyCopyrightAttribute));
            AssemblyVersion = assembly.GetName().Version;
        }

        public string ApplicationName { get; }

        public string ApplicationVersion { get; }

        public string ApplicationCopyright { get; }

        public Version AssemblyVersion { get; }

        internal static string GetAttributeValue(Assembly assembly, Type assemblyAttributeType)
        {
            // Works on attribute metadata, so no attribute is instantiated. The first constructor
            // argument is taken as the attribute's string value.
            var attributeData = assembly.CustomAttributes.FirstOrDefault(x => x.AttributeType == assemblyAttributeType);

            return (string)attributeData?.ConstructorArguments[0].Value ?? string.Empty;
        }
    }
}
