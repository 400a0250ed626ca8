/*
 * Sets up the v5 format's services for the Autofac container. It registers the v5 box readers and
 * writers, the parts that build, convert and translate the telemetry definitions, the outing
 * updaters and sinks, and the importer, parser and validator types, each under the interface that
 * consumers request. Autofac calls Load once when this module is added to a ContainerBuilder, and
 * every registration takes effect only when that builder is built. Registrations marked
 * SingleInstance give one object shared by the whole container; all other registrations create a
 * new object on each resolve. A build callback then adds two box codes to services that are
 * resolved from the finished container.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Boxes.Readers;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Writers;
using GalriRa.Mp4.Outings;
using GalriRa.Mp4.v4.Outings;
using GalriRa.Mp4.v5.Boxes.Readers;
using GalriRa.Mp4.v5.Boxes.Writers;
using GalriRa.Mp4.v5.Converters;
using GalriRa.Mp4.v5.Data;
using GalriRa.Mp4.v5.Data.Writers;
using GalriRa.Mp4.v5.Outings;
using GalriRa.Mp4.v5.Readers;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;
using Autofac;
using Qualefen.Attributes;

namespace GalriRa.Mp4.v5 {
    /// <summary>
    /// Code coverage tools skip this class, so the registration list adds nothing to coverage
    /// figures.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class GalriRaMp4V5Module : Module {
        /// <summary>
        /// The parameterless constructor lets the module be created with new and passed to
        /// ContainerBuilder.RegisterModule.
        /// </summary>
        public GalriRaMp4V5Module() { }

        /// <summary>
        /// The builder is only written to here and nothing is resolved from it; resolving waits for
        /// the build callback below, which runs against the finished container.
        /// </summary>
        protected override void Load([ValidatedNotNull] ContainerBuilder builder) {
            // Any registrations made by the base Module run first; the registrations below come
            // after them.
            base.Load(builder);

            // Autofac runs this callback once, at the end of ContainerBuilder.Build and before
            // Build returns, so both box codes are added before any caller can resolve from the
            // container. It cannot run at Load time, because nothing can be resolved until the
            // container exists.
            builder.RegisterBuildCallback(scope =>
            {
                // These three services are not registered in this module. The built container must
                // provide them from another registration, or Resolve throws while Build is still
                // running.
                IContainerBoxFourCCRepository containerBoxFourCCRepository = scope.Resolve<IContainerBoxFourCCRepository>();
                ISampleEntryBoxContentSkipper skipper = scope.Resolve<ISampleEntryBoxContentSkipper>();
                IBoxMetadataReader boxMetadataReader = scope.Resolve<IBoxMetadataReader>();

                // The two codes are stored in the container box repository exactly as written,
                // four characters each.
                containerBoxFourCCRepository.Add("adrv");
                containerBoxFourCCRepository.Add("adco");

                // The sample entry skipper is registered as the content skipper for "adco" boxes.
                // The explicit cast is checked at run time: if the resolved skipper does not
                // implement IBoxContentSkipper, an InvalidCastException is thrown from inside
                // Build.
                boxMetadataReader.Register("adco", (IBoxContentSkipper)skipper);
            });

            // There is no SingleInstance here, so each resolve of IGalriRaTrack builds a new
            // GalriRaTrack and no two consumers share track state.
            builder.RegisterType<GalriRaTrack>()
                .As<IGalriRaTrack>();

            // From here down through the writers, almost every reader and writer is a
            // SingleInstance. Each is built lazily on first resolve, and the same object is then
            // handed to every consumer and every thread, so none of them may keep per-file state
            // in fields.
            builder.RegisterType<GalriRaVersionInformationBoxReader>()
                .As<IGalriRaVersionInformationBoxReader>()
                .SingleInstance();

            builder.RegisterType<BitFieldCalibrationDefinitionReader>()
                .As<IBitFieldCalibrationDefinitionReader>()
                .SingleInstance();

            builder.RegisterType<BitFieldEntryReader>()
                .As<IBitFieldEntryReader>()
                .SingleInstance();

            builder.RegisterType<BitFieldReader>()
                .As<IBitFieldReader>()
                .SingleInstance();

            builder.RegisterType<RateTableReader>()
                .As<IRateTableReader>()
                .SingleInstance();

            builder.RegisterType<RateDefinitionReader>()
                .As<IRateDefinitionReader>()
                .SingleInstance();

            builder.RegisterType<CalibrationDefinitionReader>()
                .As<ICalibrationDefinitionReader>()
                .SingleInstance();

            builder.RegisterType<ChannelDefinitionReader>()
                .As<IChannelDefinitionReader>()
                .SingleInstance();

            builder.RegisterType<ChannelPropertiesBoxReader>()
                .As<IChannelPropertiesBoxReader>()
                .SingleInstance();

            builder.RegisterType<ChannelPropertiesReader>()
                .As<IChannelPropertiesReader>()
                .SingleInstance();

            builder.RegisterType<ChannelRatesBoxReader>()
                .As<IChannelRatesBoxReader>()
                .SingleInstance();

            builder.RegisterType<EventGroupsBoxReader>()
                .As<IEventGroupsBoxReader>()
                .SingleInstance();

            builder.RegisterType<FormatVersionReader>()
                .As<IFormatVersionReader>()
                .SingleInstance();

            builder.RegisterType<NumberValueReader>()
                .As<INumberValueReader>()
                .SingleInstance();

            builder.RegisterType<NumericCalibrationDefinitionReader>()
                .As<INumericCalibrationDefinitionReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertiesReader>()
                .As<IBoxOutingPropertiesReader>()
                .SingleInstance();

            builder.RegisterType<OutingPropertiesBoxReader>()
                .As<IOutingPropertiesBoxReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyDateTimeOffsetReader>()
                .As<IBoxOutingPropertyDateTimeOffsetReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyGuidReader>()
                .As<IBoxOutingPropertyGuidReader>()
                .SingleInstance();

            // The property reader repository is a single instance, like the property readers
            // around it. Any of those readers it receives through its constructor is therefore the
            // same object that other consumers get.
            builder.RegisterType<BoxOutingPropertyReaderRepository>()
                .As<IBoxOutingPropertyReaderRepository>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyStringReader>()
                .As<IBoxOutingPropertyStringReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyEpochTicksReader>()
                .As<IBoxOutingPropertyEpochTicksReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertySiValueReader>()
                .As<IBoxOutingPropertySiValueReader>()
                .SingleInstance();

            builder.RegisterType<SiValueReader>()
                .As<ISiValueReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyVersionReader>()
                .As<IBoxOutingPropertyVersionReader>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyTicksReader>()
                .As<IBoxOutingPropertyTicksReader>()
                .SingleInstance();

            builder.RegisterType<VersionTypeReader>()
                .As<IVersionTypeReader>()
                .SingleInstance();

            builder.RegisterType<UnitsDatabaseBoxReader>()
                .As<IUnitsDatabaseBoxReader>()
                .SingleInstance();

            // GalriRaContainerBoxReader is shared here as a single instance. The matching writer
            // further down is registered twice and is not a single instance.
            builder.RegisterType<GalriRaContainerBoxReader>()
                .As<IGalriRaContainerBoxReader>()
                .SingleInstance();
            builder.RegisterType<TrackHeaderBoxReader>()
                .As<ITrackHeaderBoxReader>()
                .SingleInstance();

            // The top-level box reader is also a single instance. Any reader it takes in its
            // constructor is therefore shared with every other consumer of that reader.
            builder.RegisterType<GalriRaBoxReader>()
                .As<IGalriRaBoxReader>()
                .SingleInstance();

            builder.RegisterType<GalriRaVersionInformationBoxWriter>()
                .As<IGalriRaVersionInformationBoxWriter>()
                .SingleInstance();

            builder.RegisterType<BitFieldCalibrationDefinitionWriter>()
                .As<IBitFieldCalibrationDefinitionWriter>()
                .SingleInstance();

            builder.RegisterType<BitFieldEntryWriter>()
                .As<IBitFieldEntryWriter>()
                .SingleInstance();

            builder.RegisterType<BitFieldWriter>()
                .As<IBitFieldWriter>()
                .SingleInstance();

            builder.RegisterType<CalibrationDefinitionWriter>()
                .As<ICalibrationDefinitionWriter>()
                .SingleInstance();

            builder.RegisterType<ChannelDefinitionWriter>()
                .As<IChannelDefinitionWriter>()
                .SingleInstance();

            // The size calculator is kept as its own service beside the channel properties box
            // writer. Either one can then be resolved alone, and both are shared single instances.
            builder.RegisterType<ChannelPropertiesBoxSizeCalculator>()
                .As<IChannelPropertiesBoxSizeCalculator>()
                .SingleInstance();

            builder.RegisterType<ChannelPropertiesBoxWriter>()
                .As<IChannelPropertiesBoxWriter>()
                .SingleInstance();

            builder.RegisterType<ChannelPropertiesWriter>()
                .As<IChannelPropertiesWriter>()
                .SingleInstance();

            builder.RegisterType<ChannelRatesBoxWriter>()
                .As<IChannelRatesBoxWriter>()
                .SingleInstance();

            builder.RegisterType<DataEntryUrlBoxWriter>()
                .As<IDataEntryUrlBoxWriter>()
                .SingleInstance();

            builder.RegisterType<DataInformationBoxWriter>()
                .As<IDataInformationBoxWriter>()
                .SingleInstance();

            builder.RegisterType<DataReferenceBoxWriter>()
                .As<IDataReferenceBoxWriter>()
                .SingleInstance();

            builder.RegisterType<EventGroupsBoxWriter>()
                .As<IEventGroupsBoxWriter>()
                .SingleInstance();

            builder.RegisterType<FormatVersionWriter>()
                .As<IFormatVersionWriter>()
                .SingleInstance();

            // The qualifier Boxes.Writers binds, from inside namespace GalriRa.Mp4.v5, to
            // GalriRa.Mp4.v5.Boxes.Writers. Without it the compiler would search every imported
            // namespace, and the name would be ambiguous if another of them also declared it.
            builder.RegisterType<Boxes.Writers.HandlerReferenceBoxWriter>()
                .As<Boxes.Writers.IHandlerReferenceBoxWriter>()
                .SingleInstance();

            builder.RegisterType<MediaBoxWriter>()
                .As<IMediaBoxWriter>()
                .SingleInstance();

            builder.RegisterType<MediaHeaderBoxWriter>()
                .As<IMediaHeaderBoxWriter>()
                .SingleInstance();

            builder.RegisterType<MediaInformationBoxWriter>()
                .As<IMediaInformationBoxWriter>()
                .SingleInstance();

            builder.RegisterType<NumberValueWriter>()
                .As<INumberValueWriter>()
                .SingleInstance();

            builder.RegisterType<NumericCalibrationDefinitionWriter>()
                .As<INumericCalibrationDefinitionWriter>()
                .SingleInstance();

            builder.RegisterType<OutingPropertiesBoxWriter>()
                .As<IOutingPropertiesBoxWriter>()
                .SingleInstance();

            builder.RegisterType<OutingPropertiesWriter>()
                .As<IOutingPropertiesWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyDateTimeOffsetWriter>()
                .As<IBoxOutingPropertyDateTimeOffsetWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyGuidWriter>()
                .As<IBoxOutingPropertyGuidWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertySiValueWriter>()
                .As<IBoxOutingPropertySiValueWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyStringWriter>()
                .As<IBoxOutingPropertyStringWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyEpochTickWriter>()
                .As<IBoxOutingPropertyEpochTickWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyTicksWriter>()
                .As<IBoxOutingPropertyTicksWriter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyVersionWriter>()
                .As<IBoxOutingPropertyVersionWriter>()
                .SingleInstance();

            // This is the writer-side counterpart of the property reader repository and is shared
            // in the same way.
            builder.RegisterType<BoxOutingPropertyWriterRepository>()
                .As<IBoxOutingPropertyWriterRepository>()
                .SingleInstance();

            builder.RegisterType<RateDefinitionWriter>()
                .As<IRateDefinitionWriter>()
                .SingleInstance();

            builder.RegisterType<RateTableWriter>()
                .As<IRateTableWriter>()
                .SingleInstance();

            builder.RegisterType<VersionTypeWriter>()
                .As<IVersionTypeWriter>()
                .SingleInstance();

            builder.RegisterType<TrackHeaderBoxWriter>()
                .As<ITrackHeaderBoxWriter>()
                .SingleInstance();

            builder.RegisterType<UnitsDatabaseBoxWriter>()
                .As<IUnitsDatabaseBoxWriter>()
                .SingleInstance();

            // This registration has no SingleInstance, so each resolve of
            // IGalriRaContainerBoxWriter creates a new writer.
            builder.RegisterType<GalriRaContainerBoxWriter>()
                .As<IGalriRaContainerBoxWriter>();

            // Closed over IGalriRaSampleEntry so this writer pairs with the
            // ISampleEntryWriter<IGalriRaSampleEntry> registration.
            builder.RegisterType<SampleTableBoxWriter<IGalriRaSampleEntry>>()
                .As<ISampleTableBoxWriter<IGalriRaSampleEntry>>();

            // The description box writer is closed over the same IGalriRaSampleEntry type as the
            // sample table box writer, and it is likewise created anew on each resolve.
            builder.RegisterType<SampleDescriptionBoxWriter<IGalriRaSampleEntry>>()
                .As<ISampleDescriptionBoxWriter<IGalriRaSampleEntry>>();

            // GalriRaContainerBoxWriter is registered a second time, as the sample entry writer.
            // The two registrations are separate, so resolving
            // ISampleEntryWriter<IGalriRaSampleEntry> and IGalriRaContainerBoxWriter gives two
            // different objects, even within one scope.
            builder.RegisterType<GalriRaContainerBoxWriter>()
                .As<ISampleEntryWriter<IGalriRaSampleEntry>>();

            // The interpolation mode repository is a single instance, so every consumer reads the
            // same set of modes.
            builder.RegisterType<ChannelInterpolationModeRepository>()
                .As<IChannelInterpolationModeRepository>()
                .SingleInstance();

            // Two registrations in this module use IDataBlockFactory: this one and
            // EventDataBlockFactory below. A plain resolve of IDataBlockFactory returns the later
            // one, the event factory. A resolve of IEnumerable<IDataBlockFactory> returns both, in
            // the order they are registered here: channels first, then events.
            builder.RegisterType<ChannelsDataBlockFactory>()
                .As<IDataBlockFactory>();

            builder.RegisterType<ChannelsDataSampleOrderCalculator>()
                .As<IChannelsDataSampleOrderCalculator>()
                .SingleInstance();

            // The parser and the sinker are created anew on each resolve, so each consumer gets
            // its own instance.
            builder.RegisterType<DataBlockParser>()
                .As<IDataBlockParser>();

            builder.RegisterType<DataBlockSinker>()
                .As<IDataBlockSinker>();

            // Because this registration comes after the channel factory, it is the one a single
            // IDataBlockFactory dependency receives.
            builder.RegisterType<EventDataBlockFactory>()
                .As<IDataBlockFactory>();

            // The three outing sinks are created anew on each resolve. Anything they collect
            // therefore belongs only to the object that resolved them.
            builder.RegisterType<OutingChannelSink>()
                .As<IOutingChannelSink>();

            builder.RegisterType<OutingEventSink>()
                .As<IOutingEventSink>();

            builder.RegisterType<OutingUpdaterCacheSink>()
                .As<IOutingUpdaterCacheSink>();

            // This open generic registration is closed on demand. For example, asking for
            // IGalriRaChannelWriter<float> builds a new GalriRaChannelWriter<float>, and a type
            // argument that breaks the class's generic constraints makes the resolve fail.
            builder.RegisterGeneric(typeof(GalriRaChannelWriter<>))
                .As(typeof(IGalriRaChannelWriter<>));

            // The factory is a single instance. Any per-resolve service injected into its
            // constructor is created once and then kept for the life of the container.
            builder.RegisterType<GalriRaChannelWriterFactory>()
                .As<IGalriRaChannelWriterFactory>()
                .SingleInstance();

            // The channel writer repository is created anew on each resolve, so writers held in
            // one repository are not seen by another.
            builder.RegisterType<GalriRaChannelWriterRepository>()
                .As<IGalriRaChannelWriterRepository>();

            builder.RegisterType<OutingComponentUpdaterRepository>()
                .As<IOutingComponentUpdaterRepository>()
                .SingleInstance();

            // OutingUpdater is shared across the container, while OutingUpdaterCache below is
            // created anew on each resolve. A cache that the updater receives through its
            // constructor is therefore one object for its whole lifetime.
            builder.RegisterType<OutingUpdater>()
                .As<IOutingUpdater>()
                .SingleInstance();

            builder.RegisterType<OutingUpdaterCache>()
                .As<IOutingUpdaterCache>();

            builder.RegisterType<OutingTotalDistancePropertyUpdater>()
                .As<IOutingTotalDistancePropertyUpdater>()
                .SingleInstance();

            // A new ReadingAtTimestampRepository is made on each resolve, so readings kept by one
            // consumer stay out of another's.
            builder.RegisterType<ReadingAtTimestampRepository>()
                .As<IReadingAtTimestampRepository>();

            builder.RegisterType<OutingLapEventUpdater>()
                .As<IOutingLapEventUpdater>()
                .SingleInstance();

            builder.RegisterType<OutingThumbnailUpdater>()
                .As<IOutingThumbnailUpdater>()
                .SingleInstance();

            builder.RegisterType<OutingThumbnailTimestampsCalculator>()
                .As<IOutingThumbnailTimestampsCalculator>()
                .SingleInstance();

            builder.RegisterType<OutingTrackTypeUpdater>()
                .As<IOutingTrackTypeUpdater>()
                .SingleInstance();

            // Each resolve of ICaptureOuting yields a fresh CaptureOuting.
            builder.RegisterType<CaptureOuting>()
                .As<ICaptureOuting>();

            // The bit-field and numeric calibration factories are shared single instances. The
            // definition objects registered below are not, so a resolve of those produces a new
            // object each time.
            builder.RegisterType<BitFieldCalibrationDefinitionFactory>()
                .As<IBitFieldCalibrationDefinitionFactory>()
                .SingleInstance();

            builder.RegisterType<BitFieldEntryFactory>()
                .As<IBitFieldEntryFactory>()
                .SingleInstance();

            builder.RegisterType<BitFieldFactory>()
                .As<IBitFieldFactory>()
                .SingleInstance();

            // ChannelDefinition, ChannelProperties, EventGroup, RateDefinition, RateTable and
            // TelemetryDataDefinition are all registered per dependency. Each resolve therefore
            // returns a separate object that shares no fields with any other.
            builder.RegisterType<ChannelDefinition>()
                .As<IChannelDefinition>();

            builder.RegisterType<ChannelProperties>()
                .As<IChannelProperties>();

            builder.RegisterType<EventGroup>()
                .As<IEventGroup>();

            builder.RegisterType<NumericCalibrationDefinitionFactory>()
                .As<INumericCalibrationDefinitionFactory>()
                .SingleInstance();

            builder.RegisterType<RateDefinition>()
                .As<IRateDefinition>();

            builder.RegisterType<RateTable>()
                .As<IRateTable>();

            builder.RegisterType<TelemetryDataDefinition>()
                .As<ITelemetryDataDefinition>();

            // The telemetry reader and the file importer are single instances, so they are built
            // once on first resolve and reused after that.
            builder.RegisterType<TelemetryReader>()
                .As<ITelemetryReader>()
                .SingleInstance();

            builder.RegisterType<TelementryFileImporter>()
                .As<ITelementryFileImporter>()
                .SingleInstance();

            // Every translator from here to the telemetry data definition translator is a single
            // instance and is shared by all its consumers.
            builder.RegisterType<BitFieldCalibrationDefinitionTranslator>()
                .As<IBitFieldCalibrationDefinitionTranslator>()
                .SingleInstance();

            builder.RegisterType<BitFieldEntryTranslator>()
                .As<IBitFieldEntryTranslator>()
                .SingleInstance();

            builder.RegisterType<BitFieldTranslator>()
                .As<IBitFieldTranslator>()
                .SingleInstance();

            builder.RegisterType<CalibrationDefinitionTranslator>()
                .As<ICalibrationDefinitionTranslator>()
                .SingleInstance();

            builder.RegisterType<ChannelDefinitionTranslator>()
                .As<IChannelDefinitionTranslator>()
                .SingleInstance();

            builder.RegisterType<ChannelPropertiesTranslator>()
                .As<IChannelPropertiesTranslator>()
                .SingleInstance();

            builder.RegisterType<EventGroupTranslator>()
                .As<IEventGroupTranslator>()
                .SingleInstance();

            builder.RegisterType<NumericCalibrationDefinitionTranslator>()
                .As<INumericCalibrationDefinitionTranslator>()
                .SingleInstance();

            builder.RegisterType<RateDefinitionTranslator>()
                .As<IRateDefinitionTranslator>()
                .SingleInstance();

            builder.RegisterType<RateTableTranslator>()
                .As<IRateTableTranslator>()
                .SingleInstance();

            builder.RegisterType<TelemetryDataDefinitionTranslator>()
                .As<ITelemetryDataDefinitionTranslator>()
                .SingleInstance();

            // Every converter type in this block is a single instance. The converter factory and
            // the converter repository are therefore each one shared object for the container.
            builder.RegisterType<BoxOutingPropertyConverterFactory>()
                .As<IBoxOutingPropertyConverterFactory>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertySiValueConverter>()
                .As<IBoxOutingPropertySiValueConverter>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyConverterRepository>()
                .As<IBoxOutingPropertyConverterRepository>()
                .SingleInstance();

            // Consumers must ask for IBoxOutingPropertiesConverter to get
            // OutingPropertiesBoxConverter; resolving the class type itself is not registered
            // here.
            builder.RegisterType<OutingPropertiesBoxConverter>()
                .As<IBoxOutingPropertiesConverter>()
                .SingleInstance();

            builder.RegisterType<BitFieldEntryConverterFactory>()
                .As<IBitFieldEntryConverterFactory>()
                .SingleInstance();

            builder.RegisterType<BitFieldEntryConverterRepository>()
                .As<IBitFieldEntryConverterRepository>()
                .SingleInstance();

            builder.RegisterType<BitFieldConverter>()
                .As<IBitFieldConverter>()
                .SingleInstance();

            builder.RegisterType<BitFieldCalibrationDefinitionConverter>()
                .As<IBitFieldCalibrationDefinitionConverter>()
                .SingleInstance();

            builder.RegisterType<NumericCalibrationDefinitionConverter>()
                .As<INumericCalibrationDefinitionConverter>()
                .SingleInstance();

            builder.RegisterType<ChannelPropertiesConverter>()
                .As<IChannelPropertiesConverter>()
                .SingleInstance();

            builder.RegisterType<OutingTypeUpdater>()
                .As<IOutingTypeUpdater>()
                .SingleInstance();

            // The file version reader is registered without SingleInstance, so each resolve
            // creates a new one.
            builder.RegisterType<FileVersionReader>()
                .As<IFileVersionReader>();

            // A new GalriRaV5File is created on each resolve, so every file being handled gets its
            // own object.
            builder.RegisterType<GalriRaV5File>()
                .As<IGalriRaV5File>();

            // The recording importer, validator, parser and converter are shared single instances.
            // Any per-resolve service in their constructors is fixed at the moment they are first
            // built.
            builder.RegisterType<GalriRaRecordingImporter>()
                .As<IGalriRaRecordingImporter>()
                .SingleInstance();

            builder.RegisterType<GalriRaFileValidator>()
                .As<IGalriRaFileValidator>()
                .SingleInstance();

            builder.RegisterType<GalriRaFileParser>()
                .As<IGalriRaFileParser>()
                .SingleInstance();

            builder.RegisterType<GalriRaFileConverter>()
                .As<IGalriRaFileConverter>()
                .SingleInstance();

            builder.RegisterType<OutingValuesExtractor>()
                .As<IOutingValuesExtractor>()
                .SingleInstance();

            builder.RegisterType<BoxOutingPropertyFactory>()
                .As<IBoxOutingPropertyFactory>()
                .SingleInstance();

            // The outing metadata is created anew on each resolve, while its repository below is
            // one shared object for the whole container.
            builder.RegisterType<TelemetryDefinitionOutingMetadata>()
                .As<ITelemetryDefinitionOutingMetadata>();

            builder.RegisterType<TelemetryDefinitionOutingMetadataRepository>()
                .As<ITelemetryDefinitionOutingMetadataRepository>()
                .SingleInstance();

            // SiValueFactory is registered without SingleInstance, so each consumer that resolves
            // it gets its own factory.
            builder.RegisterType<SiValueFactory>()
                .As<ISiValueFactory>();
        }
    }
}
