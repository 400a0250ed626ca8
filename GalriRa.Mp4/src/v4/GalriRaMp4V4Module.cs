/*
 * An Autofac module that registers the v4 recording services: box readers, channel readers and
 * writers, GPS anomaly handling, metadata, outing updaters and file-level services. It also
 * teaches the box-parsing services about one extra box code once the container is built.
 * Registrations marked SingleInstance share one instance for the container's lifetime. The rest
 * use Autofac's default, which creates a new instance for each resolution.
 */
namespace GalriRa.Mp4.v4
{
    using Autofac;
    using GalriRa.DataAccess.Mp4.Boxes;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using System.Diagnostics.CodeAnalysis;
    using GalriRa.Mp4.Outings;
    using GalriRa.Mp4.v4.Boxes;
    using GalriRa.Mp4.v4.Boxes.Readers;
    using GalriRa.Mp4.v4.Channels;
    using GalriRa.Mp4.v4.Channels.GpsAnomaly;
    using GalriRa.Mp4.v4.Metadata;
    using GalriRa.Mp4.v4.Outings;
    using GalriRa.Mp4.v4.Readers;

    public class GalriRaMp4V4Module : Module
    {
        public GalriRaMp4V4Module()
        {
        }

        [ExcludeFromCodeCoverage]
        protected override void Load(ContainerBuilder builder)
        {
            // The same four-character code is given to both the container-box repository and the
            // metadata reader, so the two calls must use one value.
            const string unknownBoxFourCC = "marl";

            base.Load(builder);

            // Autofac runs this callback once, when the container is built and after every module
            // has registered. This lets it resolve services that were registered elsewhere.
            builder.RegisterBuildCallback(s =>
            {
                var containerBoxFourCCs = s.Resolve<IContainerBoxFourCCRepository>();
                // Adding the code here makes the parser treat boxes with this code as holding
                // child boxes.
                containerBoxFourCCs.Add(unknownBoxFourCC);

                var sampleEntryBoxContentSkipper = s.Resolve<ISampleEntryBoxContentSkipper>();
                var boxMetadataReader = s.Resolve<IBoxMetadataReader>();
                // After this call, the metadata for a box with this code is read by the sample
                // entry content skipper.
                boxMetadataReader.Register(unknownBoxFourCC, sampleEntryBoxContentSkipper);
            });

            // These four have no SingleInstance, so each resolution yields a fresh object.
            _ = builder.RegisterType<DictionaryBoxConverter>().As<IDictionaryBoxConverter>();
            _ = builder.RegisterType<OutingProperty>().As<IOutingProperty>();
            _ = builder.RegisterType<ValueEntry>().As<IValueEntry>();
            _ = builder.RegisterType<ValuesBoxConverter>().As<IValuesBoxConverter>();

            // Each of these readers is shared by every consumer, so any state one keeps is seen by
            // all callers.
            _ = builder.RegisterType<DictionaryBoxReader>().As<IDictionaryBoxReader>().SingleInstance();
            _ = builder.RegisterType<HeaderBoxReader>().As<IHeaderBoxReader>().SingleInstance();
            _ = builder.RegisterType<SampleContainerBoxReader>().As<ISampleContainerBoxReader>().SingleInstance();
            _ = builder.RegisterType<StringValueReader>().As<IStringValueReader>().SingleInstance();
            _ = builder.RegisterType<UnknownValueReader>().As<IUnknownValueReader>().SingleInstance();
            _ = builder.RegisterType<UnsignedIntValueReader>().As<IUnsignedIntValueReader>().SingleInstance();
            _ = builder.RegisterType<UnsignedLongValueReader>().As<IUnsignedLongValueReader>().SingleInstance();
            _ = builder.RegisterType<ValuesBoxReader>().As<IValuesBoxReader>().SingleInstance();

            _ = builder.RegisterType<ValuesBoxOutingPropertiesExtractor>().As<IValuesBoxOutingPropertiesExtractor>().SingleInstance();

            // Channel services. The header, property and reader types here get a new instance per
            // resolution. The converter and factories are shared.
            _ = builder.RegisterType<AbsoluteChannelReadingHeader>().As<IAbsoluteChannelReadingHeader>();
            // The aperiodic writer is exposed only as the general IChannelWriter. The periodic
            // writer has its own interface below.
            _ = builder.RegisterType<AperiodicChannelWriter>().As<IChannelWriter>();
            _ = builder.RegisterType<ChannelFlagsConverter>().As<IChannelFlagsConverter>();
            _ = builder.RegisterType<ChannelProperties>().As<IChannelProperties>();
            _ = builder.RegisterType<ChannelPropertiesConverter>().As<IChannelPropertiesConverter>().SingleInstance();
            _ = builder.RegisterType<ChannelPropertiesReader>().As<IChannelPropertiesReader>();
            _ = builder.RegisterType<ChannelReadingFactory>().As<IChannelReadingFactory>().SingleInstance();
            _ = builder.RegisterType<ChannelReadingHeaderReader>().As<IChannelReadingHeaderReader>();
            _ = builder.RegisterType<ChannelReadingsReader>().As<IChannelReadingsReader>();
            _ = builder.RegisterType<ChannelReadingsReaderConcreteFactory>().As<IChannelReadingsReaderFactory>().SingleInstance();
            _ = builder.RegisterType<ChannelWriterFactory>().As<IChannelWriterFactory>().SingleInstance();
            _ = builder.RegisterType<ChannelWriterRepository>().As<IChannelWriterRepository>();
            _ = builder.RegisterType<PeriodicChannelWriter>().As<IPeriodicChannelWriter>();
            _ = builder.RegisterType<RelativeChannelReadingHeader>().As<IRelativeChannelReadingHeader>();

            // GPS anomaly services. Only the info factory and the leap second calculator are
            // shared.
            _ = builder.RegisterType<GpsAnomalyInfo>().As<IGpsAnomalyInfo>();
            _ = builder.RegisterType<GpsAnomalyInfoFactory>().As<IGpsAnomalyInfoFactory>().SingleInstance();
            _ = builder.RegisterType<GpsAnomalyChannelReadingFactory>().As<IGpsAnomalyChannelReadingFactory>();
            _ = builder.RegisterType<GpsAnomalyChannelReadingsReader>().As<IGpsAnomalyChannelReadingsReader>();
            _ = builder.RegisterType<GpsLeapSecondOffsetCalculator>().As<IGpsLeapSecondOffsetCalculator>().SingleInstance();

            _ = builder.RegisterType<RecordingMetadata>().As<IRecordingMetadata>();
            _ = builder.RegisterType<QuickTimeRecordingMetadataFactory>().As<IQuickTimeRecordingMetadataFactory>().SingleInstance();

            // Outing updaters are mostly shared. If a shared updater takes OutingUpdaterCache or
            // ReadingAtTimestampRepository, it keeps the single instance it received for the
            // container's lifetime.
            _ = builder.RegisterType<OutingLapEventUpdater>().As<IOutingLapEventUpdater>().SingleInstance();
            _ = builder.RegisterType<OutingTrackTypeUpdater>().As<IOutingTrackTypeUpdater>().SingleInstance();
            _ = builder.RegisterType<OutingComponentUpdaterRepository>().As<IOutingComponentUpdaterRepository>().SingleInstance();
            _ = builder.RegisterType<OutingUpdater>().As<IOutingUpdater>().SingleInstance();
            _ = builder.RegisterType<OutingUpdaterCache>().As<IOutingUpdaterCache>();
            _ = builder.RegisterType<OutingTotalDistancePropertyUpdater>().As<IOutingTotalDistancePropertyUpdater>().SingleInstance();
            _ = builder.RegisterType<ReadingAtTimestampRepository>().As<IReadingAtTimestampRepository>();
            _ = builder.RegisterType<OutingThumbnailUpdater>().As<IOutingThumbnailUpdater>().SingleInstance();
            _ = builder.RegisterType<OutingPropertyToQuantityTagMapper>().As<IOutingPropertyToQuantityTagMapper>().SingleInstance();
            _ = builder.RegisterType<OutingThumbnailTimestampsCalculator>().As<IOutingThumbnailTimestampsCalculator>().SingleInstance();

            // File-level services. GalriRaV4File is the only type in this group that gets a fresh
            // instance each time.
            _ = builder.RegisterType<FileVersionReader>().As<IFileVersionReader>();
            _ = builder.RegisterType<LegacyRecordingOptimizer>().As<ILegacyRecordingOptimizer>().SingleInstance();
            _ = builder.RegisterType<RecordingFileConverter>().As<IRecordingFileConverter>().SingleInstance();
            _ = builder.RegisterType<RecordingFileParser>().As<IRecordingFileParser>().SingleInstance();
            _ = builder.RegisterType<RecordingFileValidator>().As<IRecordingFileValidator>().SingleInstance();
            _ = builder.RegisterType<GalriRaV4File>().As<IGalriRaV4File>();
            _ = builder.RegisterType<RecordingImporter>().As<IRecordingImporter>().SingleInstance();
        }
    }
}
