/*
 * Wires the data-access layer into an Autofac container: domain objects and their collections,
 * LiteDB-backed local repositories and indexers, document migrations, translators between internal
 * documents and domain interfaces, channel block readers and writers, and outing services. Load
 * only records registrations, and a build callback then resolves the per-document migration
 * services and hands each its ordered table of migrators. Stateless services are registered
 * SingleInstance so one object is shared per container, while data objects stay per-dependency and
 * are created through generated or hand-written factory delegates that take runtime arguments.
 * Tiered local storage receives two file storages, rooted under the device's app-data and cache
 * directories.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Features.AttributeFilters;
using Autofac.Features.GeneratedFactories;
using GalriRa.DataAccess.Converters;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.DataAccess.Documents.Repositories;
using GalriRa.DataAccess.Documents.Serialization;
using GalriRa.DataAccess.InternalDocuments.Translators;
using GalriRa.DataAccess.InternalDocuments.Translators.Collections;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.LocalStorage.Indexing;
using GalriRa.DataAccess.LocalStorage.Sessions;
using GalriRa.DataAccess.Migrations;
using GalriRa.DataAccess.Services;
using GalriRa.DataAccess.Services.LapEvents;
using GalriRa.DataAccess.Sessions;
using GalriRa.DataAccess.Storage;
using GalriRa.DataAccess.Sync.Migration;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Persistence.InternalDocuments.Translators;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Module = Autofac.Module;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Contains only container registrations, so every behaviour it sets up lives in the registered
    /// types and in Autofac itself.
    /// </summary>
    [ExcludeFromCodeCoverage] // This class cannot be unit tested; it does not contain any logic
    public class GalriRaDataAccessModule : Module
    {
        /// <summary>
        /// Leaf folder appended to both the app-data and the cache directory, so persistent and
        /// cache file storage share the same relative layout under different roots.
        /// </summary>
        private const string s_fileStorageRootLeafName = ".local";

        /// <summary>
        /// Autofac calls this once when the module is added to a ContainerBuilder; nothing is
        /// constructed here except the lambdas and tuples that run later during resolution.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            builder.ThrowIfNull(nameof(builder));

            base.Load(builder);

            // Single registrations
            builder.RegisterBuildCallback(scope => RegisterMigrations(scope));

            // The lambda returns the existing static instance, so the container never constructs
            // an OutingComparer of its own.
            builder.Register<IOutingComparer>(c => OutingComparer.Instance).SingleInstance();
            builder.RegisterType<LegacyFileFormatVersionToOutingSourceConverter>().As<ILegacyFileFormatVersionToOutingSourceConverter>().SingleInstance();
            builder.RegisterType<DocumentAttachmentLocator>().As<IDocumentAttachmentLocator>().SingleInstance();
            // Registrations without SingleInstance use Autofac's default per-dependency lifetime,
            // so each resolve or injection yields a new object.
            builder.RegisterType<CalibrationRecord>().As<ICalibrationRecord>();
            builder.RegisterType<Calibrator>().As<ICalibrator>().SingleInstance();
            builder.RegisterType<EventTimeRegionCalculator>().As<IEventTimeRegionCalculator>().SingleInstance();
            builder.RegisterType<ActiveOverlayGroup>().As<IActiveOverlayGroup>();
            builder.RegisterType<ActiveOverlayGroups>().As<IActiveOverlayGroups>();
            builder.RegisterType<DocumentTypeRepository>().As<IDocumentTypeRepository>().SingleInstance();
            builder.RegisterType<DocumentTypeRecord>().As<IDocumentTypeRecord>();

            builder.RegisterType<VersionInfo>().As<IVersionInfo>();
            // The generated factory delegate builds a fresh IVersionInfo from the registration
            // above on every call, passing the delegate's arguments to the constructor; the same
            // pattern repeats for the other generated factories below.
            builder.RegisterGeneratedFactory<VersionInfoFactory>(new TypedService(typeof(IVersionInfo)));

            builder.RegisterType<EventGroup>().As<IEventGroup>();
            builder.RegisterGeneratedFactory<EventGroupFactory>(new TypedService(typeof(IEventGroup)));

            builder.RegisterType<EventRecord>().As<IEventRecord>();
            builder.RegisterGeneratedFactory<EventRecordFactory>(new TypedService(typeof(IEventRecord)));

            builder.RegisterType<EventSource>().As<IEventSource>();
            builder.RegisterGeneratedFactory<EventSourceFactory>(new TypedService(typeof(IEventSource)));

            builder.RegisterType<Outing>().As<IOuting>();
            builder.RegisterGeneratedFactory<OutingFactory>(new TypedService(typeof(IOuting)));

            // Open generic registration: asking for IOutingProperty<T> for any T closes
            // OutingProperty<T> on demand and creates a new instance each time.
            builder.RegisterGeneric(typeof(OutingProperty<>)).As(typeof(IOutingProperty<>));
            builder.RegisterType<OutingPropertyFactory>().As<IOutingPropertyFactory>().SingleInstance();


            builder.RegisterType<Channel>().As<IChannel>();
            builder.RegisterType<BitFieldChannel>().As<IBitFieldChannel>();
            builder.RegisterType<BitField>().As<IBitField>();
            // Same open generic pattern for bit-field entries, with the singleton factory on the
            // next line used to create them.
            builder.RegisterGeneric(typeof(BitFieldEntry<>)).As(typeof(IBitFieldEntry<>));
            builder.RegisterType<BitFieldEntryFactory>().As<IBitFieldEntryFactory>().SingleInstance();

            builder.RegisterType<Operation>().As<IOperation>();
            builder.RegisterGeneratedFactory<OperationFactory>(new TypedService(typeof(IOperation)));

            builder.RegisterType<OperationLog>().As<IOperationLog>();
            builder.RegisterGeneratedFactory<OperationLogFactory>(new TypedService(typeof(IOperationLog)));

            builder.RegisterType<VideoImage>().As<IVideoImage>();

            // Collections
            // ===========

            builder.RegisterType<Channels>().As<IChannels>();
            // The collection type is per-dependency while its factory is shared, so one factory
            // object hands out many independent collections.
            builder.RegisterType<ChannelsFactory>().As<IChannelsFactory>().SingleInstance();

            builder.RegisterType<BitFieldChannels>().As<IBitFieldChannels>();
            builder.RegisterType<BitFieldChannelsFactory>().As<IBitFieldChannelsFactory>().SingleInstance();

            builder.RegisterType<EventGroups>().As<IEventGroups>();

            builder.RegisterType<OutingProperties>().As<IOutingProperties>();

            builder.RegisterType<VideoImages>().As<IVideoImages>();
            builder.RegisterType<VideoImagesFactory>().As<IVideoImagesFactory>().SingleInstance();

            // Parametrized Single registrations
            // =================================

            builder.Register(c => new ChannelFactory((
                   string tag, Qualefen.Data.DataType rawDataType, Qualefen.Data.DataType calibratedDataType, double gain, double offset, ChannelType channelType,
                   UnitTag unitTag, TimeSpan interval, Qualefen.Data.InterpolationMode interpolationMode, int version) => new Channel(
                       tag,
                       rawDataType, calibratedDataType, gain, offset, channelType,
                       unitTag, interval, interpolationMode, version))
            );

            // Block Storage
            builder.RegisterType<AperiodicFileChannelBlock>().As<IAperiodicFileChannelBlock>();
            // Only the aperiodic block gets a generated factory here; the periodic block on the
            // next line is resolvable only as IPeriodicFileChannelBlock.
            builder.RegisterGeneratedFactory<AperiodicFileChannelBlockFactory>(new TypedService(typeof(IAperiodicFileChannelBlock)));
            builder.RegisterType<PeriodicFileChannelBlock>().As<IPeriodicFileChannelBlock>();

            // Local Storage DTOs
            // ------------------
            builder.RegisterType<UserProfile>().As<IUserProfile>();
            // Local storage DTOs are per-dependency so each stored profile or note maps to its own
            // object.
            builder.RegisterType<UserNote>().As<IUserNote>();

            // Other services
            builder.RegisterType<AperiodicSampleFactory>().As<IAperiodicSampleFactory>().SingleInstance();
            builder.RegisterType<ChannelReadingFactory>().As<IChannelReadingFactory>().SingleInstance();

            // Local DB storage
            builder.RegisterType<LiteDBContext>().As<ILiteDBContext>().SingleInstance();

            // A new ILiteDatabase is created per resolution, unlike the single shared
            // ILiteDBContext registered above it.
            builder.RegisterType<LiteDatabase>().As<ILiteDatabase>();
            builder.RegisterGeneric(typeof(LiteDBRepository<,>)).As(typeof(ILocalRepository<,>)).SingleInstance();
            // Explicit closed registrations take precedence over the open generic LiteDBRepository
            // source on the line above, so ILocalRepository<IOuting, Outing> resolves to this
            // single LocalOutingRepository object, the same one served as ILocalOutingRepository.
            builder.RegisterType<LocalOutingRepository>().As<ILocalOutingRepository>().As<ILocalRepository<IOuting, InternalDocuments.Outing>>().SingleInstance();
            // Likewise overrides the open generic repository for user notes, and both interfaces
            // share one instance.
            builder.RegisterType<LocalUserNoteRepository>().As<ILocalUserNoteRepository>().As<ILocalRepository<IUserNote, DataAccess.InternalDocuments.UserNote>>().SingleInstance();
            builder.RegisterType<DefaultLiteDbConfiguration>().As<ILiteDbConfiguration>().SingleInstance();

            // Pagination sessions carry per-query state, so they are per-dependency; seeking
            // sessions are created through the singleton factory on the next line.
            builder.RegisterGeneric(typeof(SeekingPaginationSession<>)).As(typeof(ISeekingPaginationSession<>));
            builder.RegisterType<SeekingPaginationSessionFactory>().As<ISeekingPaginationSessionFactory>().SingleInstance();
            builder.RegisterType<SkippingPaginationSession>().As<ISkippingPaginationSession>();

            // New Indexed Storage
            builder.RegisterGeneric(typeof(DocumentIndexer<>)).As(typeof(IIndexer<>));

            // These three closed indexers override the open generic DocumentIndexer<> for outings,
            // tracks and user notes; any other document type falls back to DocumentIndexer<T>.
            builder.RegisterType<OutingIndexer>().As<IIndexer<InternalDocuments.Outing>>().SingleInstance();
            builder.RegisterType<TrackIndexer>().As<IIndexer<Track>>().SingleInstance();
            builder.RegisterType<UserNoteIndexer>().As<IIndexer<InternalDocuments.UserNote>>().SingleInstance();

            // Registered as their concrete type only, so these migrations can be resolved by class
            // but not through any interface.
            builder.RegisterType<AddVersionAndUnitStorageValueMigration>().SingleInstance();
            builder.RegisterType<RemoveArchivedOutingsMigration>().SingleInstance();
            builder.RegisterType<OperationLogLoggedDocumentTypeMigration>().SingleInstance();
            builder.RegisterType<AttachmentsInOwnSubdirectoryMigration>().SingleInstance();
            builder.RegisterType<LiteDbEncryptionMigration>().SingleInstance();

            // One shared migration object per document type; RegisterMigrations fills each one's
            // migrator table once, after the container is built.
            builder.RegisterGeneric(typeof(LocalDocumentMigration<>)).As(typeof(ILocalDocumentMigration<>)).SingleInstance();

            // As singletons, the Func<> factories resolved in RegisterMigrations return the same
            // migrator instance on every call.
            builder.RegisterGeneric(typeof(LocalDocumentModifiedTimeMigrator<>)).As(typeof(ILocalDocumentModifiedTimeMigrator<>)).SingleInstance();
            builder.RegisterGeneric(typeof(LocalDocumentAttachmentsV2Migrator<>)).As(typeof(ILocalDocumentAttachmentsV2Migrator<>)).SingleInstance();

            // Singleton with a predicate constructor argument: the first parameterized resolve
            // fixes the predicate, and later resolves return that cached object without using
            // their argument.
            builder.RegisterType<LocalOutingReImportMigrator>().As<ILocalOutingReImportMigrator<InternalDocuments.Outing>>().SingleInstance();
            builder.RegisterType<LocalUnnamedAndLocalCreatedTimeOutingMigrator>().As<ILocalUnnamedAndLocalCreatedTimeOutingMigrator>().SingleInstance();

            // Registered as its open generic concrete type with no service interface, so consumers
            // depend on LocalDocumentMigrationService<T> directly.
            builder.RegisterGeneric(typeof(LocalDocumentMigrationService<>)).SingleInstance();

            builder.RegisterType<UserIdSession>().As<IUserIdSession>().SingleInstance();
            builder.RegisterType<FileStreamFactory>().As<IFileStreamFactory>().SingleInstance();
            // File storage and space reservations are per-dependency, so each caller gets its own
            // object.
            builder.RegisterType<FileStorage>().As<IFileStorage>();
            builder.RegisterType<StorageSpaceReservation>().As<IStorageSpaceReservation>();

            builder.RegisterType<DefaultCacheGroupManager>().As<ICacheGroupManager>().SingleInstance();

            // Kept separate because TieredLocalStorage needs constructor parameters computed at
            // resolve time.
            RegisterLocalStorageComponents(builder);            

            builder.RegisterType<AperiodicChannelBlockReader>().As<IAperiodicChannelBlockReader>().SingleInstance();
            builder.RegisterType<PeriodicChannelBlockReader>().As<IPeriodicChannelBlockReader>().SingleInstance();

            builder.RegisterType<AperiodicChannelDataReader>().As<IAperiodicChannelDataReader>();
            builder.RegisterType<PeriodicChannelDataReader>().As<IPeriodicChannelDataReader>();
            builder.RegisterType<ChannelReader>().As<IChannelReader>();
            // Channel readers are per-dependency; the generated factory lets callers create one
            // with runtime arguments.
            builder.RegisterGeneratedFactory<ChannelReaderFactory>(new TypedService(typeof(IChannelReader)));

            builder.RegisterType<LiteDbLogger>().As<ILocalDbLogger>();
            builder.RegisterType<LocalDbLoggerRepository>().As<ILocalDbLoggerRepository>().SingleInstance();

            // Each translator is exposed both through its own interface and through the generic
            // document or component translator interface, so code working generically over
            // document types finds the same singleton instance.
            builder.RegisterType<OutingTranslator>().As<IOutingTranslator>().As<IDocumentTranslator<InternalDocuments.Outing, IOuting>>().SingleInstance();
            builder.RegisterType<ActiveOverlayGroupTranslator>().As<IActiveOverlayGroupTranslator>().As<IDocumentComponentTranslator<InternalDocuments.ActiveOverlayGroup, IActiveOverlayGroup>>().SingleInstance();
            builder.RegisterType<ActiveOverlayGroupsTranslator>().As<IActiveOverlayGroupsTranslator>().As<IDocumentComponentTranslator<List<InternalDocuments.ActiveOverlayGroup>, IActiveOverlayGroups>>().SingleInstance();
            builder.RegisterType<VersionInfoTranslator>().As<IVersionInfoTranslator>().As<IDocumentComponentTranslator<InternalDocuments.VersionInfo, IVersionInfo>>().SingleInstance();
            builder.RegisterType<OutingPropertyTranslator>().As<IOutingPropertyTranslator>().As<IDocumentComponentTranslator<InternalDocuments.OutingProperty, IOutingProperty>>().SingleInstance();
            builder.RegisterType<OutingPropertyValueConverter>().As<IOutingPropertyValueConverter>().SingleInstance();
            // Event group and event record translators are registered without SingleInstance, so
            // every consumer receives a new translator.
            builder.RegisterType<EventGroupTranslator>().As<IEventGroupTranslator>().As<IDocumentComponentTranslator<InternalDocuments.EventGroup, IEventGroup>>();
            builder.RegisterType<EventRecordTranslator>().As<IEventRecordTranslator>().As<IDocumentComponentTranslator<InternalDocuments.EventRecord, IEventRecord>>();
            builder.RegisterType<EventSourceTranslator>().As<IEventSourceTranslator>().As<IDocumentComponentTranslator<InternalDocuments.EventSource, IEventSource>>().SingleInstance();
            builder.RegisterType<ChannelTranslator>().As<IChannelTranslator>().As<IDocumentComponentTranslator<InternalDocuments.Channel, IChannel>>().SingleInstance();
            builder.RegisterType<BitFieldEntryTranslator>().As<IBitFieldEntryTranslator>().SingleInstance();
            builder.RegisterType<BitFieldTranslator>().As<IBitFieldTranslator>().SingleInstance();
            builder.RegisterType<BitFieldChannelTranslator>().As<IBitFieldChannelTranslator>().As<IDocumentComponentTranslator<InternalDocuments.BitFieldChannel, IBitFieldChannel>>().SingleInstance();
            builder.RegisterType<VideoImageTranslator>().As<IVideoImageTranslator>().As<IDocumentComponentTranslator<InternalDocuments.VideoImage, IVideoImage>>().SingleInstance();
            builder.RegisterType<OperationLogTranslator>().As<IOperationLogTranslator>().As<IDocumentTranslator<InternalDocuments.OperationLog, IOperationLog>>().SingleInstance();
            builder.RegisterType<OperationTranslator>().As<IOperationTranslator>().As<IDocumentComponentTranslator<InternalDocuments.Operation, IOperation>>().SingleInstance();
            builder.RegisterType<UserProfileTranslator>().As<IUserProfileTranslator>().As<IDocumentTranslator<InternalDocuments.UserProfile, IUserProfile>>().SingleInstance();
            builder.RegisterType<UserNoteTranslator>().As<IUserNoteTranslator>().As<IDocumentTranslator<InternalDocuments.UserNote, IUserNote>>().SingleInstance();
            // Open generic pooling wrapper, created per dependency for any pair of type arguments.
            builder.RegisterGeneric(typeof(PoolingDocumentComponentTranslator<,>)).As(typeof(IPoolingDocumentComponentTranslator<,>));

            builder.RegisterType<EventGroupsTranslator>().As<IEventGroupsTranslator>().As<IDocumentComponentTranslator<List<InternalDocuments.EventGroup>, IEventGroups>>().SingleInstance();
            builder.RegisterType<OutingPropertiesTranslator>().As<IOutingPropertiesTranslator>().As<IDocumentComponentTranslator<List<InternalDocuments.OutingProperty>, IOutingProperties>>().SingleInstance();

            // Block Read / Write
            builder.RegisterType<ChannelBlocksWriter>().As<IChannelBlocksWriter>().SingleInstance();
            builder.RegisterType<AperiodicChannelBlockWriter>().As<IAperiodicChannelBlockWriter>().SingleInstance();
            builder.RegisterType<PeriodicChannelBlockWriter>().As<IPeriodicChannelBlockWriter>().SingleInstance();

            builder.RegisterType<OutingDefaultNameService>().As<IOutingDefaultNameService>().SingleInstance();
            builder.RegisterType<OutingPropertyService>().As<IOutingPropertyService>().SingleInstance();
            builder.RegisterType<OutingLapEventService>().As<IOutingLapEventService>().SingleInstance();
            // Both beacon calculators are also registered as ILapEventCalculator; resolving
            // IEnumerable<ILapEventCalculator> yields both, while a single ILapEventCalculator
            // resolves to the last one registered, the circuit calculator.
            builder.RegisterType<AutocrossBeaconLapEventCalculator>().As<IAutocrossBeaconLapEventCalculator>().As<ILapEventCalculator>().SingleInstance();
            builder.RegisterType<CircuitBeaconLapEventCalculator>().As<ICircuitBeaconLapEventCalculator>().As<ILapEventCalculator>().SingleInstance();
            builder.RegisterType<LocalAccountService>().As<ILocalAccountService>().SingleInstance();            
            builder.RegisterType<OutingDeserializer>().As<IOutingDeserializer>().SingleInstance();
        }

        // Register specific migrations for just the DocumentTypes that require it
        // Important: Migrations are not registered for any DocumentTypes that do not need it.
        //            This includes the Channels, and BitFieldChannels collections types in our case.
        private static void RegisterMigrations(ILifetimeScope scope)
        {
            // The scope passed to the build callback is the container's root scope, so these
            // resolves return the singleton migration objects that every consumer will later
            // receive, each getting its migrator table exactly once.
            scope.Resolve<ILocalDocumentMigration<InternalDocuments.OperationLog>>().Register(
                new List<(int, Func<ILocalDocumentMigrator<InternalDocuments.OperationLog>>)>
                {
                    (2, scope.Resolve<Func<ILocalDocumentModifiedTimeMigrator<InternalDocuments.OperationLog>>>())
                });

            // Outing migrators are listed in ascending integer order; the last entry is a lambda
            // because the re-import migrator needs a predicate, and the lambda defers that resolve
            // until the migration service actually invokes it.
            scope.Resolve<ILocalDocumentMigration<InternalDocuments.Outing>>().Register(
                new List<(int, Func<ILocalDocumentMigrator<InternalDocuments.Outing>>)>
                {
                    (6, scope.Resolve<Func<ILocalUnnamedAndLocalCreatedTimeOutingMigrator>>()),
                    (10, scope.Resolve<Func<ILocalDocumentModifiedTimeMigrator<InternalDocuments.Outing>>>()),
                    (12, scope.Resolve<Func<ILocalDocumentAttachmentsV2Migrator<InternalDocuments.Outing>>>()),
                    (13, () => LocalDocumentReImportMigratorFactory(scope))
                });

            // Tracks reuse the generic modified-time and attachments-v2 migrators under their own
            // integers, 2 and 4, distinct from the integers chosen for outings.
            scope.Resolve<ILocalDocumentMigration<Track>>().Register(
                new List<(int, Func<ILocalDocumentMigrator<Track>>)>
                {
                    (2, scope.Resolve<Func<ILocalDocumentModifiedTimeMigrator<Track>>>()),
                    (4, scope.Resolve<Func<ILocalDocumentAttachmentsV2Migrator<Track>>>())
                });

            // User profiles register only the modified-time migrator, under integer 3.
            scope.Resolve<ILocalDocumentMigration<InternalDocuments.UserProfile>>().Register(
                new List<(int, Func<ILocalDocumentMigrator<InternalDocuments.UserProfile>>)>
                {
                    (3, scope.Resolve<Func<ILocalDocumentModifiedTimeMigrator<InternalDocuments.UserProfile>>>())
                });
        }

        /// <summary>
        /// Resolves Autofac's parameterized Func, which matches the predicate to the migrator's
        /// constructor parameter by type, and passes LocalOutingReImportMigrator.IsComingFromPDR1
        /// as that predicate.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static ILocalDocumentMigrator<InternalDocuments.Outing> LocalDocumentReImportMigratorFactory(ILifetimeScope scope)
        {
            return scope.Resolve<Func<Predicate<InternalDocuments.Outing>, ILocalOutingReImportMigrator<InternalDocuments.Outing>>>()(LocalOutingReImportMigrator.IsComingFromPDR1);
        }

        private static void RegisterLocalStorageComponents(ContainerBuilder builder)
        {
            // Both named parameters are filled by invoking FileStorageFactory with a combined
            // path; for example an AppDataDirectory of "/data/app" yields "/data/app/.local".
            // Because the registration is SingleInstance, these lambdas run once, on first
            // resolution, and IDeviceStorageProvider and FileStorageFactory must be resolvable by
            // then or Autofac throws.
            builder.RegisterType<TieredLocalStorage>().As<ITieredLocalStorage>().WithParameter(Named("persistentStorage"),
                (_, context) => context.Resolve<FileStorageFactory>().Invoke(Path.Combine(context.Resolve<IDeviceStorageProvider>().AppDataDirectory, s_fileStorageRootLeafName)))
                .WithParameter(Named("cacheStorage"), (_, context) => context.Resolve<FileStorageFactory>().Invoke(Path.Combine(context.Resolve<IDeviceStorageProvider>().CacheDirectory, s_fileStorageRootLeafName)))
                .SingleInstance();

            // One registration exposed as two services, so ITieredStorageLocalStorage and
            // ILocalStorage resolve to the same object.
            builder.RegisterType<TieredStorageLocalStorage>().As<ITieredStorageLocalStorage>().As<ILocalStorage>().SingleInstance();
        }

        /// <summary>
        /// Matches a constructor parameter by exact, case-sensitive name; renaming the parameter in
        /// TieredLocalStorage stops the match, and Autofac would then try to resolve that parameter
        /// by its type alone.
        /// </summary>
        private static Func<ParameterInfo, IComponentContext, bool> Named(string parameterName)
            => (parameterInfo, context) => parameterInfo.Name == parameterName;
    }
}
