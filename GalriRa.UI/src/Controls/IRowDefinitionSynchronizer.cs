/*
 * Collects grid row definitions, clears them, and synchronizes their heights.
 */
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Controls;

public interface IRowDefinitionSynchronizer
{
    void Add(RowDefinition rowDefinition);
    void Clear();
    void SynchronizeHeights();
}
