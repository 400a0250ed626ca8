namespace GalriRa.AnalysisEngine.Extensions
{
    using GalriRa.DataAccess.Documents;
    using GalriRa.Tags;
    using GalriRa.Tags.Schema;

    /// <summary>
    /// Strongly-typed extension methods for <see cref="OutingTypeTag"/>.
    /// </summary>
    public static class OutingTypeTagExtensions
    {
        /// <summary>
        /// Converts the <see cref="OutingTypeTag"/> to a track.
        /// </summary>
        /// <param name="outingTypeTag">The <see cref="OutingTypeTag"/>.</param>
        /// <param name="trackTypeTag">The output track type.</param>
        /// <returns>TRUE if there was a conversion available; FALSE otherwise.</returns>
        public static bool TryConvertToTrackType(this OutingTypeTag outingTypeTag, out TrackTypeTag trackTypeTag)
        {
            // The output stays at its default whenever false is returned.
            trackTypeTag = default;

            // The outing type is compared after a cast to the tag type; only these four types have
            // a matching track type.
            if (outingTypeTag == (OutingTypeTag)OutingTypeTags.Autocross)
            {
                trackTypeTag = TrackTypeTags.Autocross;
                return true;
            }

            if (outingTypeTag == (OutingTypeTag)OutingTypeTags.Circuit)
            {
                trackTypeTag = TrackTypeTags.Circuit;
                return true;
            }

            if (outingTypeTag == (OutingTypeTag)OutingTypeTags.DragRace)
            {
                trackTypeTag = TrackTypeTags.DragRace;
                return true;
            }

            if (outingTypeTag == (OutingTypeTag)OutingTypeTags.Rally)
            {
                trackTypeTag = TrackTypeTags.Rally;
                return true;
            }

            // Any other outing type has no track equivalent.
            return false;
        }
    }
}
