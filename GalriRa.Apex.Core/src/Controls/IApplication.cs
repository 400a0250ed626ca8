/*
 * Application abstraction that extends the MAUI application and element interfaces with Quit and a
 * settable resource dictionary.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Controls;

public interface IApplication : Microsoft.Maui.IApplication, IElement
{
    void Quit();

    ResourceDictionary Resources { get; set; }
}
