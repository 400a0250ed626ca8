/*
 * Declares a parameterless callback that returns a Task, used to trigger a statistic calculation.
 */
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter
{
    public delegate Task StatisticCalculationTriggerFactory();
}
