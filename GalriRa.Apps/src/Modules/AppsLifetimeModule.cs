/*
 * Registers the garbage collection service as one instance shared by every consumer in the
 * container.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Services;

    public class AppsLifetimeModule : Module
    {
        public AppsLifetimeModule()
        {
        }
        
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<GarbageCollectionService>().As<IGarbageCollectionService>().SingleInstance();
        }
    }
}
