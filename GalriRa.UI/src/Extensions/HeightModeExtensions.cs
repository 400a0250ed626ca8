/*
 * Maps HeightMode to the Syncfusion list view AutoFitMode: Static becomes Height and Dynamic
 * becomes DynamicHeight. Any other numeric value throws UnexpectedEnumValueException, naming the
 * raw integer.
 */
using GalriRa.UI.Controls;
using Qualefen.Exceptions;
using Syncfusion.Maui.ListView;

namespace GalriRa.UI.Extensions;

public static class HeightModeExtensions
{
    public static AutoFitMode ConvertToSyncFusion(this HeightMode heightMode)
    {
        var dataGridAutoSizeMode = heightMode switch
        {
            HeightMode.Static => AutoFitMode.Height,
            HeightMode.Dynamic => AutoFitMode.DynamicHeight,            
            _ => throw new UnexpectedEnumValueException(nameof(heightMode), (int)heightMode, typeof(HeightMode)),
        };

        return dataGridAutoSizeMode;
    }
}
