/*
 * Track collection that loads tracks on demand and hands out one shared instance per track id.
 * TryGetTrack holds DocumentsLock and makes sure documents are loaded. It then looks the id up in
 * the local repository and returns the instance already managed for that id, or adds the
 * repository track to both the id map and the observable list.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess;
using GalriRa.Geo.Persistence.InternalDocuments;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence;
using Autofac.Features.OwnedInstances;
using Qualefen.Caching;
using Qualefen.Collections;
using Qualefen.Threading;
using Track = GalriRa.Geo.Persistence.InternalDocuments.Track;

namespace GalriRa.Apps.Services.Collections
{
    public class ManagedTrackCollection : ManagedDocumentCollection<ITrack, Track>, IManagedTrackCollection
    {
        #region Construction

        public ManagedTrackCollection(ILocalRepository<ITrack, Track> localRepository,
                                      IObservableCollectionFactory observableCollectionFactory,
                                      Func<IEternalCache<Guid, ITrack>> documentsCacheFactory,
                                      Func<ISemaphoreSlim> semaphoreFactory)
            : base(localRepository, observableCollectionFactory, documentsCacheFactory, semaphoreFactory)
        {}

        #endregion

        #region Methods

        #region IManagedTrackCollection Members

        public bool TryGetTrack(Guid trackId, out ITrack track)
        {
            track = null;

            using (DocumentsLock.Enter())
            {
                // Ensure documents are loaded.
                PopulateAndSubscribeIfNecessary();

                ( bool success, ITrack repositoryTrack ) = LocalRepository.TryGetById(trackId);
                if (success)
                {
                    track = GetOrAddManagedDocumentFor(repositoryTrack);
                }
            }

            // False when the repository has no track with that id.
            return track != null;
        }

        #endregion

        private ITrack GetOrAddManagedDocumentFor(ITrack repositoryDocument)
        {
            // Runs under the DocumentsLock taken by TryGetTrack, so the lookup and both adds
            // happen in one locked step.
            if (!DocumentsById.TryGetValue(repositoryDocument.Id, out ITrack managedDocument))
            {
                DocumentsById.TryAdd(repositoryDocument.Id, repositoryDocument);
                Documents.Add(repositoryDocument);

                // A new id makes the repository instance the managed one; a known id returns the
                // earlier instance and drops the fresh copy.
                managedDocument = repositoryDocument;
            }

            return managedDocument;
        }

        #endregion
    }
}
