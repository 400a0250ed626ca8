/*
 * Reads the current user's outings from a LiteDB collection by track or type tag, and works out
 * fastest laps. Every query filters on the session's UserId together with a track id or type tag,
 * and each matched internal document is turned into an IOuting through DocumentTranslator.
 * Fastest-lap lookups run in two stages. First, the private TryGetFastestLap(Guid, ...) scans a
 * projection holding only each outing's _id and fastest-lap value and produces a TimedOutingId.
 * Then TryGetFastestLap(TimedOutingId, ...) loads that one document by id into a TimedOuting.
 * ITrack overloads forward to the Guid overloads, and the obsolete tuple-returning methods wrap
 * the out-parameter ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Repositories;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.InternalDocuments.Translators;
using GalriRa.DataAccess.LocalStorage.Indexing;
using GalriRa.DataAccess.LocalStorage.Records;
using GalriRa.DataAccess.Sessions;
using GalriRa.Geo.Tracks;

using Qualefen.Data;
using Qualefen.Extensions;

using LiteDB;
using Outing = GalriRa.DataAccess.InternalDocuments.Outing;

namespace GalriRa.DataAccess.LocalStorage
{
    public class LocalOutingRepository
        : LiteDBRepository<IOuting, Outing>, ILocalOutingRepository
    {
        /// <summary>
        /// _id and FastestLapTime are the key names produced by s_fastestLapTimeSelector, so both
        /// must stay in step with that expression.
        /// </summary>
        private const string s_idField = "_id";
        private const string s_fastestLapTimeField = "FastestLapTime";

        /// <summary>
        /// Turns the fastest-lap property's stored string into a double during the scan in
        /// TryGetFastestLap.
        /// </summary>
        private readonly IValueParser m_valueParser;

        public LocalOutingRepository(ILiteDBContext dbContext, IUserIdSession userIdSession,
                                     ILocalDbLoggerRepository localDbLoggerRepository,
                                     IOutingTranslator outingTranslator,
                                     IDocumentTypeRepository documentTypeRepository,
                                     IValueParser valueParser, IIndexer<Outing> indexer)
            : base(dbContext, userIdSession, localDbLoggerRepository, outingTranslator,
                   documentTypeRepository, indexer)
        {
            m_valueParser = valueParser.ThrowIfNull(nameof(valueParser));
        }

        public bool TryGetForTrack(ITrack track, out IEnumerable<IOuting> outings)
        {
            track.ThrowIfNull(nameof(track));

            return TryGetForTrackId(track.Id, out outings);
        }

        public bool TryGetForTrackId(Guid trackId, out IEnumerable<IOuting> outings)
        {
            outings = null;

            // Matches on both the session's user and the track, so other users' outings on the
            // same track are never returned.
            var internalOutings = Collection.Find(
                Query.And(
                    Query.EQ(nameof(Outing.UserId), ConvertFrom(UserId)),
                    Query.EQ(nameof(Outing.TrackId), ConvertFrom(trackId))));

            // ToArray runs the query once. When nothing matches, outings is an empty array rather
            // than null, while the method returns false.
            outings = internalOutings.Select(DocumentTranslator.TranslateFrom).ToArray();

            return outings.Any();
        }

        /// <summary>Try to find the fastest lap for a track.</summary>
        public bool TryGetFastestLapForTrack(ITrack track, out TimedOuting timedOuting)
        {
            track.ThrowIfNull(nameof(track));

            return TryGetFastestLapForTrackId(track.Id, out timedOuting);
        }

        /// <inheritdoc cref="LocalOutingRepository.TryGetFastestLapForTrack(ITrack, out TimedOuting)" />
        public bool TryGetFastestLapForTrack(ITrack track, out TimedOutingId timedOutingId)
        {
            track.ThrowIfNull(nameof(track));

            return TryGetFastestLapForTrackId(track.Id, out timedOutingId);
        }

        /// <summary>
        /// Stage one finds the id and time of the fastest lap, and stage two loads the full outing.
        /// If either fails, timedOuting is left as default and the method returns false.
        /// </summary>
        public bool TryGetFastestLapForTrackId(Guid trackId, out TimedOuting timedOuting)
        {
            timedOuting = default;

            if (!TryGetFastestLapForTrackId(trackId, out TimedOutingId timedOutingId))
            {
                return false;
            }

            return TryGetFastestLap(timedOutingId, out timedOuting);
        }

        /// <inheritdoc cref="LocalOutingRepository.TryGetFastestLapForTrackId(Guid, out TimedOuting)" />
        public bool TryGetFastestLapForTrackId(Guid trackId, out TimedOutingId timedOutingId)
            => TryGetFastestLap(trackId, out timedOutingId);


        /// <inheritdoc cref="LocalOutingRepository.TryGetLatestOutingForTrackId(Guid, out IOuting)" />
        public bool TryGetLatestOutingForTrack(ITrack track, out IOuting outing)
        {
            // A null track gives false with no query: the assignment sets outing to default, and
            // testing that value for not-null yields false.
            return track is null ? (outing = default) is not null
                                : TryGetLatestOutingForTrackId(track.Id, out outing);
        }

        public bool TryGetLatestOutingForTrackId(Guid trackId, out IOuting outing)
        {
            outing = null;

            // OrderBy on CreatedTime with -1 sorts newest first, and Limit(1) keeps one document.
            // SingleOrDefault therefore gives the latest outing, or null when the user has none on
            // the track.
            var latestOuting = Collection.CreateLiteQueryable()
                    .Where(Query.And(Query.EQ(nameof(Outing.UserId), ConvertFrom(UserId)),
                                     Query.EQ(nameof(Outing.TrackId), ConvertFrom(trackId))))
                    .OrderBy("CreatedTime", -1).Limit(1)
                    .SingleOrDefault();

            if (latestOuting is not null)
            {
                outing = DocumentTranslator.TranslateFrom(latestOuting);
            }

            return outing is not null;
        }

        public bool TryGetLatestOuting(OutingTypeTag outingTypeTag, out IOuting outing)
        {
            outing = null;

            // Uses the same newest-first query as TryGetLatestOutingForTrackId, but filters on the
            // type tag, matched by the enum's ToString name.
            var latestOuting = Collection.CreateLiteQueryable()
                    .Where(Query.And(Query.EQ(nameof(Outing.UserId), ConvertFrom(UserId)),
                                     Query.EQ(nameof(Outing.TypeTag), outingTypeTag.ToString())))
                    .OrderBy("CreatedTime", -1).Limit(1)
                    .SingleOrDefault();

            if (latestOuting is not null)
            {
                outing = DocumentTranslator.TranslateFrom(latestOuting);
            }

            return outing is not null;
        }
        public bool TryGetFastestLapForTrack(ITrack track, IOuting excludeOuting, out TimedOuting timedOuting)
        {
            timedOuting = default;

            // Unlike the overloads without excludeOuting, a null track returns false here instead
            // of being passed to ThrowIfNull.
            return track is null ? false
                                 : TryGetFastestLapForTrackId(track.Id, excludeOuting, out timedOuting);
        }
        public bool TryGetFastestLapForTrack(ITrack track, IOuting excludeOuting, out TimedOutingId timedOutingId)
        {
            timedOutingId = default;

            return track is null ? false
                                 : TryGetFastestLapForTrackId(track.Id, excludeOuting, out timedOutingId);
        }

        public bool TryGetFastestLapForTrackId(Guid trackId, IOuting excludeOuting, out TimedOuting timedOuting)
        {
            timedOuting = default;

            if (!TryGetFastestLapForTrackId(trackId, excludeOuting, out TimedOutingId timedOutingId))
            {
                return false;
            }

            return TryGetFastestLap(timedOutingId, out timedOuting);
        }

        public bool TryGetFastestLapForTrackId(Guid trackId, IOuting excludeOuting, out TimedOutingId timedOutingId)
        {
            timedOutingId = default;

            // A null excludeOuting returns false without searching; the overloads without that
            // parameter give an unfiltered search.
            return excludeOuting is null ? false
                                         : TryGetFastestLap(trackId, out timedOutingId, excludeOuting.Id);
        }

        /// <summary>
        /// Each obsolete tuple wrapper forwards to the matching out-parameter method and packs its
        /// result into the tuple.
        /// </summary>
        [Obsolete("Use TryGetForTrack(ITrack, out IEnumerable<IOuting>) instead")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public (bool exists, IEnumerable<IOuting>? outings) TryGetForTrack(ITrack track)
        {
            IEnumerable<IOuting> outings;
            var success = TryGetForTrack(track, out outings);

            return (success, outings);
        }

        [Obsolete("Use TryGetForTrackId(Guid, out IEnumerable<IOuting>) instead")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public (bool exists, IEnumerable<IOuting>? outings) TryGetForTrackId(Guid trackId)
        {
            IEnumerable<IOuting> outings;
            var success = TryGetForTrackId(trackId, out outings);

            return (success, outings);
        }

        [Obsolete("Use TryGetFastestLapForTrack(ITrack, out TimedOutingId) instead")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public (bool exists, double lapTime, Guid outingId) TryGetFastestLapForTrack(ITrack track)
        {
            TimedOutingId timedOutingId;
            var success = TryGetFastestLapForTrack(track, out timedOutingId);

            // On failure timedOutingId is default, so the tuple carries a lap time of 0 and
            // Guid.Empty.
            return (success, timedOutingId.Time, timedOutingId.OutingId);
        }

        [Obsolete("Use TryGetFastestLapForTrack(ITrack, out TimedOutingId) instead")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public (bool exists, double lapTime, Guid outingId) TryGetFastestLapForTrackId(Guid trackId)
        {
            TimedOutingId timedOutingId;
            var success = TryGetFastestLapForTrackId(trackId, out timedOutingId);

            return (success, timedOutingId.Time, timedOutingId.OutingId);
        }

        [Obsolete("Use TryGetLatestOutingForTrack(ITrack, out IOuting) instead")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public (bool, IOuting) TryGetLatestOutingForTrack(ITrack track)
        {
            IOuting outing;
            var success = TryGetLatestOutingForTrack(track, out outing);

            return (success, outing);
        }

        [Obsolete("Use TryGetLatestOutingForTrackId(Guid, out IOuting) instead")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public (bool, IOuting) TryGetLatestOutingForTrackId(Guid trackId)
        {
            IOuting outing;
            var success = TryGetLatestOutingForTrackId(trackId, out outing);

            return (success, outing);
        }

        /// <summary>
        /// Does a linear scan over all the user's outings on the track and keeps the smallest
        /// parsable lap time. For example, values "65.2", missing and "63.9" give 63.9 with the
        /// third outing's id. The comparison is strict, so when two times are equal the outing seen
        /// first wins.
        /// </summary>
        private bool TryGetFastestLap(Guid trackId, out TimedOutingId timedOutingId, Guid? excludedOutingId = null)
        {
            timedOutingId = default;
            string fastestLapIdString = null;

            // The selector reduces each document to _id and the fastest-lap value, so full outings
            // are not loaded during the scan.
            var query = Collection.Query(
                            Query.And(Query.EQ(nameof(Outing.UserId), ConvertFrom(UserId)),
                                      Query.EQ(nameof(Outing.TrackId), ConvertFrom(trackId))),
                            selector: s_fastestLapTimeSelector.Value);

            // Starting at double.MaxValue lets the first parsed time replace it.
            var fastestLapTime = double.MaxValue;

            string excludedOutingIdString = null;
            if (excludedOutingId.HasValue)
            {
                // Converted the same way as the ids used in queries, so it can be compared with
                // the stored _id string. It stays null when nothing is excluded.
                excludedOutingIdString = ConvertFrom(excludedOutingId.Value);
            }

            foreach (var outing in query)
            {
                var outingIdString = outing[s_idField].AsString;
                if (outingIdString == excludedOutingIdString)
                {
                    continue;
                }

                // RawValue as string yields null when the value is missing or not stored as a
                // string. An outing counts only if m_valueParser returns a double for it.
                var outingFastestLapTime = outing[s_fastestLapTimeField].RawValue as string;

                if (m_valueParser.TryParse(DataType.Double, outingFastestLapTime) is not double time)
                {
                    continue;
                }

                if (time < fastestLapTime)
                {
                    fastestLapTime = time;
                    fastestLapIdString = outingIdString;
                }
            }

            // Null here means no outing had a usable lap time, or the only ones that did were
            // excluded.
            if (fastestLapIdString is null)
            {
                return false;
            }

            // ConvertToGuid turns the stored _id string back into the Guid that the TimedOutingId
            // carries.
            timedOutingId = new TimedOutingId(fastestLapTime, ConvertToGuid(fastestLapIdString));

            return true;
        }

        private bool TryGetFastestLap(TimedOutingId timedOutingId, out TimedOuting timedOuting)
        {
            timedOuting = default;

            // Looks up the fastest outing by its id; if no document has that id, the method
            // returns false.
            var internalOuting = Collection.FindById(ConvertFrom(timedOutingId.OutingId));
            if (internalOuting is null)
            {
                return false;
            }

            var outing = DocumentTranslator.TranslateFrom(internalOuting);

            timedOuting = new TimedOuting(timedOutingId.Time, outing);

            return true;
        }

        /// <summary>
        /// Lazy builds the expression once, on first use, and the string converts implicitly to a
        /// LiteDB BsonExpression. FIRST takes the Value of the first OutingProperties entry whose
        /// Tag equals the fastest-lap stat tag.
        /// </summary>
        private static readonly Lazy<BsonExpression> s_fastestLapTimeSelector =
                new Lazy<BsonExpression>(() => "{_id:$._id,FastestLapTime:FIRST($.OutingProperties[@.Tag = 'com.qualefen.outingproperty.stat.fastestlaptime'].Value)}");
    }
}
