/*
 * Turns a LocalImageName into a MAUI FileImageSource whose File is the name's Name value.
 */
using GalriRa.UI.Images;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Extensions;

public static class LocalImageNameExtensions
{
    public static FileImageSource ToImageSource(this LocalImageName localImageName)
    {
        return new FileImageSource
        {
            File = localImageName.Name,
        };
    }
}
