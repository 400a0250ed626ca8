/*
 * Gives binary search subclasses comparison-result constants and a midpoint helper.
 */
namespace GalriRa.AnalysisEngine.Providers;

public abstract class BinarySearchFinderBase
{
    protected BinarySearchFinderBase()
    {
    }

    protected static int Equal => 0;

    protected static int Before => -1;

    protected static int After => 1;

    protected static int GetMedian(int lowIndex, int highIndex)
    {
        // Avoids overflowing low + high. For example, low 4 and high 9 give 4 + (5 >> 1) = 6.
        return lowIndex + ((highIndex - lowIndex) >> 1);
    }
}
