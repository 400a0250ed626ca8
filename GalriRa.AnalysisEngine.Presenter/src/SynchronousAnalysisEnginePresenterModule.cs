using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Presenter.Playback;
using Autofac;
using Qualefen.Extensions;
using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter
{

    /// <summary>
    /// This Autofac module hooks up all of the necessary interfaces for presenting Analysis Engine information - notably this module uses a synchronous playback controller.  Use this in
    /// cases where there is going to be a synchronous playback UI in play (e.g. ITV UI)
    /// </summary>
    public class SynchronousAnalysisEnginePresenterModule : Module
    {
        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        protected override void Load(ContainerBuilder builder)
        {
            // base.Load runs first so that anything the base module registers is in place before
            // the playback controller registration below.
            builder.ThrowIfNull(nameof(builder));

            base.Load(builder);

            // Each resolve of IPlaybackController yields a new SynchronousPlaybackController,
            // because no lifetime is set on this registration.
            builder.RegisterType<SynchronousPlaybackController>().As<IPlaybackController>();
        }

    }

}
