/*
 * Converts a three-part version string into a Version, placing the patch number in the revision
 * slot.
 */
using Qualefen.Extensions;
using System;
using System.Linq;
using System.Text;

namespace GalriRa.Geo.Gpx.Parsers
{
    public class GpxVersionParser : IGpxVersionParser
    {
        public bool TryParse(string rawVersion, out Version? version)
        {
            version = null;
            if (rawVersion is not null)
            {
                // Qualefen versions are major.minor.patch, but .NET expects an extra element for revision.
                var versions = rawVersion.Split('.');
                if (versions.Length == 3)
                {
                    var builder = new StringBuilder();
                    var major = versions[0];
                    var minor = versions[1];
                    var patch = versions[2];

                    builder.Append(major)
                        .Append('.').Append(minor)
                        .Append(".0.").Append(patch);
                    var qualefenVersion = builder.ToString();

                    
                    // Non-numeric parts make TryParse fail, so version is reset to null and false
                    // is returned.
                    if(!Version.TryParse(qualefenVersion, out version))
                    {
                        version = null;
                    }
                }
            }

            return version is not null;
        }
    }
}
