/*
 * Registers the thumbnail path generator, PNG and SVG image generators and drawer with Autofac,
 * each resolved only through its interface. No lifetime is set here, so Autofac's default of a new
 * instance per resolve applies.
 */
using Autofac;

using GalriRa.DataAccess.Media.Thumbnails;

namespace GalriRa.DataAccess.Media
{
    public class GalriRaDataAccessMediaModule : Module
    {
        public GalriRaDataAccessMediaModule()
            : base()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ThumbnailPathGenerator>()
                .As<IThumbnailPathGenerator>();

            builder.RegisterType<PngThumbnailImageGenerator>()
                .As<IPngThumbnailImageGenerator>();

            builder.RegisterType<SvgThumbnailImageGenerator>()
                .As<ISvgThumbnailImageGenerator>();

            builder.RegisterType<ThumbnailDrawer>()
                .As<IThumbnailDrawer>();
        }
    }
}
