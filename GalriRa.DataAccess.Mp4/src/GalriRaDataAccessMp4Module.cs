/*
 * Registers the MP4 reading and writing services with Autofac, so resolving IMp4FileReader, the
 * calculators or the metadata writers pulls in their box readers, writers and header helpers. Most
 * registrations are SingleInstance, which shares one object per container, so any state such a
 * type holds is shared by every consumer. The registrations without it give a fresh instance on
 * each resolve.
 */
using Autofac;

namespace GalriRa.DataAccess.Mp4
{
    public class GalriRaDataAccessMp4Module : Module
    {
        public GalriRaDataAccessMp4Module()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ChunkCalculator>().As<IChunkCalculator>().SingleInstance();

            builder.RegisterType<Boxes.ContainerBoxFourCCRepository>().As<Boxes.IContainerBoxFourCCRepository>().SingleInstance();
            builder.RegisterType<Boxes.FourCCInterpreter>().As<Boxes.IFourCCInterpreter>().SingleInstance();
            // Not SingleInstance: each resolve yields a new key object.
            builder.RegisterType<Boxes.QuickTimeMetadataKey>().As<Boxes.IQuickTimeMetadataKey>();

            builder.RegisterType<Boxes.Metadata.BoxMetadataReader>().As<Boxes.Metadata.IBoxMetadataReader>().SingleInstance();
            // Per-dependency, so the Func<IBoxMetadataCollection> that Autofac supplies to
            // Mp4FileReader returns a new empty collection on every call, and separate reads never
            // share parsed boxes.
            builder.RegisterType<Boxes.Metadata.BoxMetadataCollection>().As<Boxes.Metadata.IBoxMetadataCollection>();
            builder.RegisterType<Boxes.Metadata.BoxMetadataCollectionReader>().As<Boxes.Metadata.IBoxMetadataCollectionReader>().SingleInstance();
            builder.RegisterType<Boxes.Metadata.MetadataBoxSkipper>().As<Boxes.Metadata.IMetadataBoxSkipper>().SingleInstance();
            builder.RegisterType<Boxes.Metadata.SampleEntryBoxContentSkipper>().As<Boxes.Metadata.ISampleEntryBoxContentSkipper>().SingleInstance();
            builder.RegisterType<Boxes.Metadata.SampleEntryMetadataReader>().As<Boxes.Metadata.ISampleEntryMetadataReader>().SingleInstance();
            builder.RegisterType<Writers.MovieBoxQuickTimeMetadataRemover>().As<Writers.IMovieBoxQuickTimeMetadataRemover>().SingleInstance();

            builder.RegisterType<Boxes.Writers.QuickTimeMetadataBoxWriter>().As<Boxes.Writers.IQuickTimeMetadataBoxWriter>().SingleInstance();
            builder.RegisterType<Writers.QuickTimeMetadataWriter>().As<Writers.IQuickTimeMetadataWriter>().SingleInstance();

            builder.RegisterType<Boxes.Readers.ChunkOffsetBoxReader>().As<Boxes.Readers.IChunkOffsetBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.EditListBoxReader>().As<Boxes.Readers.IEditListBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.EditListEntryReader>().As<Boxes.IEditListEntryReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.FullBoxComponentsReader>().As<Boxes.Readers.IFullBoxComponentsReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.HandlerReferenceReader>().As<Boxes.Readers.IHandlerReferenceReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.LargeChunkOffsetBoxReader>().As<Boxes.Readers.ILargeChunkOffsetBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.MediaHeaderBoxReader>().As<Boxes.Readers.IMediaHeaderBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.MovieHeaderBoxReader>().As<Boxes.Readers.IMovieHeaderBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.QuickTimeMetadataItemKeysBoxReader>().As<Boxes.Readers.IQuickTimeMetadataItemKeysBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.QuickTimeMetadataItemStringValueBoxReader>().As<Boxes.Readers.IQuickTimeMetadataItemStringValueBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.SampleSizeBoxReader>().As<Boxes.Readers.ISampleSizeBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.TimeToSampleBoxReader>().As<Boxes.Readers.ITimeToSampleBoxReader>().SingleInstance();
            builder.RegisterType<Boxes.Readers.SampleToChunkBoxReader>().As<Boxes.Readers.ISampleToChunkBoxReader>().SingleInstance();

            builder.RegisterType<Boxes.Writers.FullBoxComponentsWriter>().As<Boxes.Writers.IFullBoxComponentsWriter>().SingleInstance();
            builder.RegisterType<Boxes.Writers.HandlerReferenceBoxWriter>().As<Boxes.Writers.IHandlerReferenceBoxWriter>().SingleInstance();
            builder.RegisterType<Boxes.Writers.QuickTimeMetadataIdBoxWriter>().As<Boxes.Writers.IQuickTimeMetadataIdBoxWriter>().SingleInstance();
            builder.RegisterType<Boxes.Writers.QuickTimeMetadataItemKeysBoxWriter>().As<Boxes.Writers.IQuickTimeMetadataItemKeysBoxWriter>().SingleInstance();
            builder.RegisterType<Boxes.Writers.QuickTimeMetadataItemListBoxWriter>().As<Boxes.Writers.IQuickTimeMetadataItemListBoxWriter>().SingleInstance();
            builder.RegisterType<Boxes.Writers.QuickTimeMetadataItemStringDataBoxWriter>().As<Boxes.Writers.IQuickTimeMetadataItemStringDataBoxWriter>().SingleInstance();
            builder.RegisterType<Boxes.Writers.QuickTimeMetadataKeyEntryWriter>().As<Boxes.Writers.IQuickTimeMetadataKeyEntryWriter>().SingleInstance();

            builder.RegisterType<Headers.BoxHeaderReader>().As<Headers.IBoxHeaderReader>().SingleInstance();
            builder.RegisterType<Headers.BoxHeaderWriterRepository>().As<Headers.IBoxHeaderWriterRepository>().SingleInstance();

            // All three header writers share the IBoxHeaderWriter service: a consumer of
            // IEnumerable<IBoxHeaderWriter> receives one of each, while resolving a single
            // IBoxHeaderWriter gives the last one registered, StandardHeaderWriter.
            builder.RegisterType<Headers.ExtendedHeaderWriter>().As<Headers.IBoxHeaderWriter>();
            builder.RegisterType<Headers.FinalHeaderWriter>().As<Headers.IBoxHeaderWriter>();
            builder.RegisterType<Headers.StandardHeaderWriter>().As<Headers.IBoxHeaderWriter>();
            // A separate registration, so the shared IStandardHeaderWriter is a different object
            // from any StandardHeaderWriter created for IBoxHeaderWriter.
            builder.RegisterType<Headers.StandardHeaderWriter>().As<Headers.IStandardHeaderWriter>().SingleInstance();

            builder.RegisterType<Readers.TrackBuilder>().As<Readers.ITrackBuilder>().SingleInstance();
            builder.RegisterType<Readers.TrackReader>().As<Readers.ITrackReader>().SingleInstance();
            builder.RegisterType<Readers.QuickTimeMetadataItemListBoxReader>().As<Readers.IQuickTimeMetadataItemListBoxReader>().SingleInstance();
            builder.RegisterType<Readers.QuickTimeMetadataReader>().As<Readers.IQuickTimeMetadataReader>().SingleInstance();

            // Mp4File owns a stream and is disposable, so it gets a new instance per resolve;
            // Autofac tracks disposable instances it creates and disposes them with the scope they
            // came from.
            builder.RegisterType<Mp4File>().As<IMp4File>();
            // The reader is shared, and this stays sound because it keeps per-read state in locals
            // and obtains collections and streams from factories on each call.
            builder.RegisterType<Mp4FileReader>().As<IMp4FileReader>().SingleInstance();

            builder.RegisterType<ChunkCalculator>().As<IChunkCalculator>().SingleInstance();
            builder.RegisterType<DurationCalculator>().As<IDurationCalculator>().SingleInstance();
            builder.RegisterType<TrackOffsetCalculator>().As<ITrackOffsetCalculator>().SingleInstance();

            // A new HTTP stream server or client object is created on each resolve.
            builder.RegisterType<SeekableStream.SeekableHttpStreamServer>().As<SeekableStream.ISeekableHttpStreamServer>();
            builder.RegisterType<SeekableStream.SeekableHttpStreamClient>().As<SeekableStream.ISeekableHttpStreamClient>();
        }
    }
}
