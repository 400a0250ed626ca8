using System.Diagnostics.CodeAnalysis;
namespace GalriRa.AnalysisEngine.Coaching.Providers
{     /// <summary>
   /// A minimum and maximum coaching-analysis coaching-statistic.
   /// </summary>
   /// <param name="Minimum">
   /// The minimum <see cref="CoachingStatistic" />; otherwise <see langword="null" />.
   /// </param>
   /// <param name="Maximum">
   /// The maximum <see cref="CoachingStatistic" />; otherwise <see langword="null" />.
   /// </param>
   [ExcludeFromCodeCoverage]
   public record MinMaxCoachingStatistics(CoachingStatistic? Minimum, CoachingStatistic? Maximum);
}
