/*
 * Registers the culture, region and unit-scheme sessions as single instances, so every consumer of
 * these interfaces shares the same session object.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Sessions;

    public class AppsInternationalisationModule : Module
    {
        public AppsInternationalisationModule()
        {
        }
        
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<CultureInfoSession>().As<ICultureInfoSession>().SingleInstance();
            builder.RegisterType<RegionInfoSession>().As<IRegionInfoSession>().SingleInstance();
            builder.RegisterType<UnitSchemeSession>().As<IUnitSchemeSession>().SingleInstance();
        }
    }
}
