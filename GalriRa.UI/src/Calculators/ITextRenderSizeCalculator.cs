/*
 * Declares a contract that measures how wide a string renders for a given font size, font
 * attributes and total horizontal padding.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Calculators;

public interface ITextRenderSizeCalculator
{
    double CalculateWidth
    (
        string text,
        double fontSize,
        FontAttributes fontAttributes = FontAttributes.None,
        double totalHorizontalPadding = 0
    );
}
