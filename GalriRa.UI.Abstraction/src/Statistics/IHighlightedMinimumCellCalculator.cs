namespace GalriRa.UI.Statistics
{
    /// <summary>
    /// Highlights the cells holding the lowest value.
    /// </summary>
    public interface IHighlightedMinimumCellCalculator
        : IHighlightedCellCalculator
    {
    }
}
