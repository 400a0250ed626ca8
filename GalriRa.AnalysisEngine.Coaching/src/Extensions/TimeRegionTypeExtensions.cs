using Qualefen.TimeRegions;
namespace GalriRa.AnalysisEngine.Coaching.Extensions
{ /// <summary>
  /// A class of extension methods for the <see cref="TimeRegionType" /> enumeration.
  /// </summary>
   public static class TimeRegionTypeExtensions
   {
      /// <summary>
      /// Determines whether the <paramref name="timeRegionType" /> equals
      /// <see cref="TimeRegionType.Straight" /> or one of the corner types.
      /// </summary>
      /// <param name="timeRegionType">
      /// The <see cref="TimeRegionType" />.
      /// </param>
      /// <returns>
      /// <see langword="true" /> if the <paramref name="timeRegionType" /> equals
      /// <see cref="TimeRegionType.Straight" /> or one of the corner types;
      /// otherwise <see langword="false" />.
      /// </returns>
      public static bool IsStraightOrCorner(this TimeRegionType timeRegionType)
         => timeRegionType == TimeRegionType.Straight
            || timeRegionType == TimeRegionType.CornerLeft
            || timeRegionType == TimeRegionType.CornerRight;
   }
}
