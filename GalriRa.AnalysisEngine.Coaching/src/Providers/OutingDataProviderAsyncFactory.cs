using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence.Sync;
using Qualefen.Extensions;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;
namespace GalriRa.AnalysisEngine.Coaching.Providers
{ /// <inheritdoc cref="IOutingDataProviderAsyncFactory" />
   public class OutingDataProviderAsyncFactory : IOutingDataProviderAsyncFactory
   {
      /// <summary>
      /// The outing-data provider factory.
      /// </summary>
      readonly OutingDataProviderFactory m_outingDataProviderFactory;

      /// <summary>
      /// The track repository.
      /// </summary>
      readonly Lazy<ILocalRepository<ITrack, Track>>
         m_trackReposistory;

      /// <summary>
      /// Initializes a new instance of the
      /// <see cref="OutingDataProviderAsyncFactory" /> class.
      /// </summary>
      /// <param name="outingDataProviderFactory">
      /// The outing-data provider factory.
      /// </param>
      /// <param name="trackReposistory">
      /// The track repository.
      /// </param>
      /// <exception cref="ArgumentNullException">
      /// One or more arguments is <see langword="null" />.
      /// </exception>
      public OutingDataProviderAsyncFactory(
         OutingDataProviderFactory outingDataProviderFactory
      , Lazy<ILocalRepository<ITrack, Track>> trackReposistory)
      {
         m_outingDataProviderFactory = outingDataProviderFactory.ThrowIfNull(nameof(
            outingDataProviderFactory));
         m_trackReposistory = trackReposistory.ThrowIfNull(nameof(trackReposistory));
      }

      /// <inheritdoc />
      /// <exception cref="CoachingException">
      /// 1) The <paramref name="outing" /> is not local.
      /// 2) The track cannot be loaded for the given <paramref name="outing" />.
      /// </exception>
      public async Task<IOutingDataProvider> CreateAsync(IOuting outing
      , bool useOutingTrack = true
         , CancellationToken cancellationToken = default)
      {
         _ = outing.ThrowIfNull(nameof(outing));

         // Only local outings can be prepared; any other outing fails here before any track
         // lookup.
         if (!outing.IsLocal)
            throw new CoachingException($"outing '{outing.Id}' is not marked as local.");

         ITrackDefinition? trackDefinition = null;

         if (useOutingTrack)
         {
            Guid? trackId = outing.TrackId;

            // An outing with no track id proceeds with a null track definition, even when
            // useOutingTrack is true.
            if (trackId.HasValue)
            {
               (bool success, ITrack? track)
                  = m_trackReposistory.Value.TryGetById(trackId.Value);

               // A missing track and a track that is not local are both reported with the same
               // failure.
               if (!(success && track!.IsLocal))
               {
                  throw new CoachingException($"Failed to get track '{trackId.Value}' "
                   + $"for outing '{outing.Id}'.");
               }

               // The null-forgiving operator holds because the check above throws unless success
               // is true.
               trackDefinition = track!.TrackDefinition.Value;
            }
         }

         IOutingDataProvider outingDataProvider = m_outingDataProviderFactory(outing
          , trackDefinition: trackDefinition);

         // Initialization must complete before the track-application flag below is meaningful.
         await outingDataProvider.InitializeAsync(cancellationToken).ConfigureAwait(false);

         // Checked only when the outing track was requested, so a caller opting out never fails on
         // track application.
         if (useOutingTrack && outingDataProvider.HasFailedToApplyTrackDefinition)
            throw new CoachingException($"Failed to apply track to outing '{outing.Id}'.");

         return outingDataProvider;
      }
   }
}
