/*
 * Keeps an album's members grouped under string identifiers so callers can look up every member
 * that shares one. The constructor seeds the groups from the persistence store, or starts with no
 * groups when the store returns null. RefreshAsync rebuilds the groups through the task runner: it
 * walks the album, asks the resolver for each member's identifier, then swaps in the new
 * dictionary, persists it and raises Refreshed. Readers never see a half-built map, because the
 * rebuild fills a fresh dictionary and the field is replaced only once it is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Threading;

namespace GalriRa.Plugins.MediaManager
{
    /// <summary>
    /// Groups an album's members by the resolver's identifier; starts from the persisted groups and
    /// persists each rebuild.
    /// </summary>
    public class AlbumMemberCache : IAlbumMemberCache
    {
        private readonly IAlbum m_album;
        private readonly IAlbumMemberIdentifierResolver m_resolver;
        private readonly IAlbumMemberCachePersistence m_persistence;
        private readonly ITaskRunner m_taskRunner;
        /// <summary>
        /// Replaced as a whole on each successful refresh and never edited in place here;
        /// TryGetMembers hands out the lists inside it as they are.
        /// </summary>
        private IReadOnlyDictionary<string, List<IAlbumMember>> m_members;

        public AlbumMemberCache(IAlbum album, IAlbumMemberIdentifierResolver resolver, IAlbumMemberCachePersistence persistence, ITaskRunner taskRunner)
        {
            m_album = album ?? throw new ArgumentNullException(nameof(album));
            m_resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
            m_persistence = persistence ?? throw new ArgumentNullException(nameof(persistence));
            m_taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));
            m_members = m_persistence.Load() ?? new Dictionary<string, List<IAlbumMember>>();
        }

        public event EventHandler Refreshed;

        /// <summary>
        /// ToList takes a copy, so a later refresh does not change a key collection a caller
        /// already holds.
        /// </summary>
        public IReadOnlyCollection<string> Keys => m_members.Keys.ToList();

        public bool TryGetMembers(string identifier, out IReadOnlyList<IAlbumMember> member)
        {
            // An unknown identifier gives false and a null list.
            var found = m_members.TryGetValue(identifier, out var members);
            member = members;
            return found;
        }

        /// <summary>
        /// False when cancelled before the groups were rebuilt; the previous groups then stay.
        /// </summary>
        public async Task<bool> RefreshAsync(CancellationToken cancellationToken = default)
        {
            Dictionary<string, List<IAlbumMember>> members;
            try
            {
                // GroupMembers also checks the token before each member, so a cancel during a long
                // album walk ends it with OperationCanceledException.
                members = await m_taskRunner.RunAsync(() => GroupMembers(cancellationToken), cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Only cancellation becomes false, and m_members, the persisted copy and Refreshed
                // are left untouched. Other exceptions, from the album or the resolver, propagate.
                return false;
            }

            // The order is swap, persist, then notify, so Refreshed handlers already see the new
            // groups through Keys and TryGetMembers.
            m_members = members;
            m_persistence.Persist(members);
            Refreshed?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private Dictionary<string, List<IAlbumMember>> GroupMembers(CancellationToken cancellationToken)
        {
            var members = new Dictionary<string, List<IAlbumMember>>();
            foreach (var member in m_album)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Members the resolver declines are left out. Example: members a, b and c
                // resolving to "x", "x" and nothing give one group "x" holding a then b, in album
                // order.
                if (m_resolver.Resolve(member, out var identifier))
                {
                    if (!members.TryGetValue(identifier, out var group))
                    {
                        members[identifier] = group = new List<IAlbumMember>();
                    }
                    group.Add(member);
                }
            }
            return members;
        }
    }
}
