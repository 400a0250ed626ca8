/*
 * Registers document handling: the outing, track and user-note services, the local delete
 * operations, generic repositories and collections, progress reporting and an outing comparer.
 * Services, repositories, collections and the comparer are singletons. The three delete
 * operations, the indeterminate progress operation and progress objects are created fresh on each
 * resolve.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Operations;
    using Services;
    using Services.Collections;

    public class AppsDocumentsModule : Module
    {
        public AppsDocumentsModule()
        {
        }
        
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<OutingService>().As<IOutingService>().SingleInstance();
            builder.RegisterType<TracksService>().As<ITracksService>().SingleInstance();
            builder.RegisterType<UserNotesService>().As<IUserNotesService>().SingleInstance();
            builder.RegisterType<DeleteLocalOutingOperation>().As<IDeleteOutingOperation>();
            builder.RegisterType<DeleteLocalTrackOperation>().As<IDeleteTrackOperation>();
            builder.RegisterType<DeleteLocalUserNoteOperation>().As<IDeleteUserNoteOperation>();
            builder.RegisterType<LocalAttachmentsDeleter>().As<ILocalAttachmentsDeleter>().SingleInstance();
            // Open generic registrations close over whatever document types a consumer requests.
            // With SingleInstance, Autofac keeps one instance per closed type, not one instance
            // shared across all of them.
            builder.RegisterGeneric(typeof(Operations.Repositories.DocumentIdComparer<>)).As(typeof(Operations.Repositories.IDocumentIdComparer<>)).SingleInstance();
            builder.RegisterGeneric(typeof(Operations.Repositories.DocumentOperationRepository<,,>)).As(typeof(Operations.Repositories.IDocumentOperationRepository<,,>)).SingleInstance();
            builder.RegisterType<IndeterminateProgressOperation>().As<IIndeterminateProgressOperation>();
            builder.RegisterGeneric(typeof(ManagedDocumentCollection<,>)).As(typeof(IManagedDocumentCollection<,>)).SingleInstance();
            // Progress<> binds to the app's own Operations.IProgress<> interface, and each resolve
            // gets a new progress object.
            builder.RegisterGeneric(typeof(Progress<>)).As(typeof(Operations.IProgress<>));
            builder.RegisterType<Comparers.ReverseChronologicalOutingComparer>().As<Comparers.IReverseChronologicalOutingComparer>().SingleInstance();
            // The track collection is exposed through its own interface and also as the closed
            // generic collection for tracks, with one shared instance behind both.
            builder.RegisterType<ManagedTrackCollection>().As<IManagedTrackCollection>().As<IManagedDocumentCollection<Geo.Tracks.ITrack, Geo.Persistence.InternalDocuments.Track>>().SingleInstance();
        }
    }
}
