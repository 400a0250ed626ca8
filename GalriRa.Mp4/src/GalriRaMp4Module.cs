/*
 * Registers with Autofac the services used for MP4 handling of GalriRa files. It loads the v5 and
 * v4 modules first, then binds the MP4 box writers, outing updaters and helpers, and the file
 * version parser, each to its interface. Most registrations are single instances shared by every
 * consumer. OutingUpdaterCache and ReadingAtTimestampRepository are the exceptions.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.Mp4.Outings;
using GalriRa.Mp4.v4;
using GalriRa.Mp4.v5;
using Autofac;
using Qualefen.Attributes;

namespace GalriRa.Mp4
{
    /// <summary>
    /// Defines an Autofac module to set up all dependencies for GalriRa Mp4 operations.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class GalriRaMp4Module : Module
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GalriRaMp4Module()
        {
        }

        /// <summary>
        /// Overridden to register required dependencies with the provided container builder.
        /// </summary>
        /// <param name="builder">The Autofac container builder.</param>
        protected override void Load([ValidatedNotNull] ContainerBuilder builder)
        {
            base.Load(builder);

            // Nesting the version modules here means any container that loads this module also
            // gets their registrations, without the caller listing them.
            builder.RegisterModule<GalriRaMp4V5Module>();
            builder.RegisterModule<GalriRaMp4V4Module>();

            builder.RegisterType<TimeToSampleBoxWriter>().As<ITimeToSampleBoxWriter>().SingleInstance();
            builder.RegisterType<SampleToChunkBoxWriter>().As<ISampleToChunkBoxWriter>().SingleInstance();
            builder.RegisterType<SampleSizeBoxWriter>().As<ISampleSizeBoxWriter>().SingleInstance();
            builder.RegisterType<ChunkOffsetBoxWriter>().As<IChunkOffsetBoxWriter>().SingleInstance();
            builder.RegisterType<LargeChunkOffsetBoxWriter>().As<ILargeChunkOffsetBoxWriter>().SingleInstance();
            
            builder.RegisterType<OutingComponentUpdaterRepository>().As<IOutingComponentUpdaterRepository>().SingleInstance();
            builder.RegisterType<OutingUpdater>().As<IOutingUpdater>().SingleInstance();
            // There is no SingleInstance here, so Autofac's default lifetime applies and each
            // resolve gets its own cache rather than a shared one.
            builder.RegisterType<OutingUpdaterCache>().As<IOutingUpdaterCache>();
            
            builder.RegisterType<OutingTotalDistancePropertyUpdater>().As<IOutingTotalDistancePropertyUpdater>().SingleInstance();
            
            // This also uses the default per-resolve lifetime, like the updater cache above.
            builder.RegisterType<ReadingAtTimestampRepository>().As<IReadingAtTimestampRepository>();
            builder.RegisterType<OutingThumbnailUpdater>().As<IOutingThumbnailUpdater>().SingleInstance();
            builder.RegisterType<OutingThumbnailTimestampsCalculator>().As<IOutingThumbnailTimestampsCalculator>()
                .SingleInstance();
            
            builder.RegisterType<OutingPropertyRecordingMetadataReader>().As<IOutingPropertyRecordingMetadataReader>()
                .SingleInstance();

            // Autofac fills the parser's IEnumerable<IFileVersionReader> parameter with every
            // reader registered in the container. If none are registered, the sequence is empty
            // and TryParse then reports no version.
            builder.RegisterType<GalriRaFileVersionParser>()
                .As<IGalriRaFileVersionParser>()
                .SingleInstance();
        }
    }
}
