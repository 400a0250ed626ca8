using Autofac;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Qualefen.Json
{
    /// <summary>
    /// Registers platform-agnostic JSON dependencies with Autofac.
    /// Cross-platform clients should copy this class to their project, extend it, and reference this namespace.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class QualefenJsonModule : Module
    {
        /// <summary>
        /// Loads the Module into the specified container builder.
        /// </summary>
        /// <param name="builder">The container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));

            base.Load(builder);

            // Single instances are fine because neither type keeps per-call state.
            builder.RegisterType<JsonSerializer>().As<IJsonSerializer>().SingleInstance();
            builder.RegisterType<JsonSettings>().As<IJsonSettings>().SingleInstance();

            // Runs once the container is built, so the app-wide Newtonsoft defaults are set before
            // any resolved serializer is used. Without this callback, serialization keeps the
            // library defaults.
            builder.RegisterBuildCallback(scope => scope.Resolve<IJsonSettings>().IgnoreMissingFields());
        }
    }
}
