/*
 * Exposes a call that invalidates the flex layout's measurement, prompting a fresh layout pass.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Controls;

[ExcludeFromCodeCoverage]
internal class TimeRegionsFlexLayout : FlexLayout
{
    internal void RedrawLayout()
    {
        base.InvalidateMeasure();
    }
}
