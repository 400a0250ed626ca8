/*
 * Registers the track components. The generator, thumbnail populator, display-properties
 * repository and updater are shared singletons.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Data;
    using Data.Repositories;
    using Tracks;

    public class AppsTracksModule : Module
    {
        public AppsTracksModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<OutingTrackGenerator>().As<IOutingTrackGenerator>().SingleInstance();
            builder.RegisterType<TrackThumbnailPopulator>().As<ITrackThumbnailPopulator>().SingleInstance();
            builder.RegisterType<TrackDataDisplayPropertiesRepository>().As<ITrackDataDisplayPropertiesRepository>().SingleInstance();
            // Display properties are registered without SingleInstance, so each resolve yields a
            // separate object.
            builder.RegisterType<TrackDataDisplayProperties>().As<ITrackDataDisplayProperties>();
            builder.RegisterType<TrackUpdater>().As<ITrackUpdater>().SingleInstance();
        }
    }
}
