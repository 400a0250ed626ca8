/*
 * Parses command-line arguments into ApplicationOptions with CommandLineParser and registers the
 * result as the single IApplicationOptions instance in an Autofac builder. It throws when parsing
 * fails.
 */
using Autofac;
using CommandLine;

namespace GalriRa.Apex.Core.Extensions
{
    public static class ContainerBuilderExtensions
    {
        public static void ParseAndRegisterApplicationOptions(this Autofac.ContainerBuilder builder, string[] args)
        {
            var hasParsedApplicationOptions = false;
            _ = Parser.Default.ParseArguments<ApplicationOptions>(args)
                .WithParsed(applicationOptions =>
                {
                    builder.RegisterInstance(applicationOptions)
                        .As<IApplicationOptions>()
                        .SingleInstance();
                    hasParsedApplicationOptions = true;
                });

            // WithParsed runs only on success. For unparsable arguments, including help or version
            // requests, the flag stays false and startup stops here.
            if (!hasParsedApplicationOptions)
            {
                throw new ApplicationException("Failed to parse application options");
            }
        }
    }
}
