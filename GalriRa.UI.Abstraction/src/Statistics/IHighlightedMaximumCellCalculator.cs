namespace GalriRa.UI.Statistics
{
    /// <summary>
    /// Highlights the cells holding the highest value.
    /// </summary>
    public interface IHighlightedMaximumCellCalculator
        : IHighlightedCellCalculator
    {
    }
}
