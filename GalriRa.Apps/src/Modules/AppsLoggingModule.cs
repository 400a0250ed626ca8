/*
 * Registers the logging stack. The event log, file log, storage provider and file logger are
 * shared single instances, while each resolve of the buffering file logger gets its own instance.
 */
namespace GalriRa.Apps.Modules
{
    using System.Diagnostics.CodeAnalysis;
    using Autofac;
    using Qualefen.Logging;
    using Logging;

    [ExcludeFromCodeCoverage]
    public class AppsLoggingModule : Module
    {
        public AppsLoggingModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<DefaultEventLog>().As<IEventLog>().SingleInstance();
            // The same FileLog instance answers both ILog and IFileLog.
            builder.RegisterType<FileLog>().As<ILog>().As<IFileLog>().SingleInstance();
            builder.RegisterType<LoggingStorageProvider>().As<ILoggingStorageProvider>().SingleInstance();
            builder.RegisterType<FileLogger>().As<IFileLogger>().SingleInstance();
            builder.RegisterType<BufferingFileLogger>().As<IBufferingFileLogger>();
        }
    }
}
