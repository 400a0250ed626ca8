/*
 * Registers the view-model components. The outing property metadata repository and the view-model
 * factory are shared singletons. Progress view models, metadata objects, property view models and
 * the primary video view model are created anew on each resolve.
 */
namespace GalriRa.Apps.Modules
{
    using Autofac;
    using Data;
    using Data.Repositories;
    using ViewModels;
    using ViewModels.Analysis.Video;
    using ViewModels.Outings;

    public class AppsViewModelsModule : Module
    {
        public AppsViewModelsModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // The open generic progress view model closes over the type argument a consumer
            // requests; for example, resolving IProgressViewModel<int> builds a
            // ProgressViewModel<int>.
            builder.RegisterGeneric(typeof(ProgressViewModel<>)).As(typeof(IProgressViewModel<>));
            builder.RegisterType<OutingPropertyMetadataRepository>().As<IOutingPropertyMetadataRepository>().SingleInstance();
            builder.RegisterType<OutingPropertyMetadata>().As<IOutingPropertyMetadata>();
            builder.RegisterType<DurationOutingPropertyMetadata>().As<IDurationOutingPropertyMetadata>();
            builder.RegisterType<DefaultOutingPropertyViewModel>().As<IDefaultOutingPropertyViewModel>();
            builder.RegisterType<NumericalOutingPropertyViewModel>().As<INumericalOutingPropertyViewModel>();
            builder.RegisterType<TimeOutingPropertyViewModel>().As<ITimeOutingPropertyViewModel>();
            builder.RegisterType<OutingPropertyViewModelFactory>().As<IOutingPropertyViewModelFactory>().SingleInstance();
            builder.RegisterType<PrimaryVideoViewModel>().As<IPrimaryVideoViewModel>();
        }
    }
}
